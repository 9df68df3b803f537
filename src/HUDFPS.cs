/*
 * Shows the frame rate and managed-memory figures on two UILabels. Update adds each frame's
 * instantaneous rate to a running sum. A coroutine averages that sum every `frequency` seconds,
 * picks a color and resets the sum. FixedUpdate rebuilds the memory text from GC counters,
 * tracking collections, peak heap and allocation growth in the fields of the region below.
 */
using System.Collections;
using System.Text;
using UnityEngine;

[AddComponentMenu("Utilities/HUDFPS")]
public class HUDFPS : MonoBehaviour
{
    public Rect startRect = new Rect(10f, 10f, 75f, 50f);
    public bool updateColor = true;
    public bool allowDrag = true;
    public float frequency = 0.5f; // The update frequency of the fps
    public int nbDecimal = 1; // How many decimal do you want to display

    private float accum = 0f; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private Color color = Color.white; // The color of the GUI, depending of the FPS ( Y <= 10, R < 30, G >= 30 )
    private string sFPS = ""; // The fps formatted into a string.

    public UILabel l_fps;
    public UILabel l_mem;

    private void Start()
    {
        StartCoroutine(FPS());
    }

    private void Update()
    {
        // Dividing timeScale by deltaTime gives this frame's rate in unscaled terms, e.g.
        // deltaTime 0.02 at timeScale 1 adds 50.
        accum += Time.timeScale/Time.deltaTime;
        frames++;
        l_fps.text = "FPS: " + sFPS;
        l_fps.color = color;
    }

    private IEnumerator FPS()
    {
        // Infinite loop executed every "frenquency" secondes.
        while (true)
        {
            // Update the FPS
            var fps = accum/frames;
            // The clamp keeps the format specifier between "f0" and "f10". With nbDecimal 1, 59.94
            // shows as "59.9".
            sFPS = fps.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));
            // For example, 25 fps falls in the red band and 10 fps in the yellow one.
            color = (fps >= 30) ? Color.green : ((fps > 10) ? Color.red : Color.yellow);

            accum = 0f;
            frames = 0;

            yield return new WaitForSeconds(frequency);
        }
    }

    #region indicator memory alloc

    private float lastCollect = 0;
    private float lastCollectNum = 0;
    private float delta = 0;
    private float lastDeltaTime = 0;
    private int allocRate = 0;
    private int lastAllocMemory = 0;
    private float lastAllocSet = -9999;
    private int allocMem;
    private int collectAlloc;
    private int peakAlloc;

    private void FixedUpdate()
    {
        if (l_mem != null)
        {
            l_mem.text = GetMemText();
        }
    }

    private string GetMemText()
    {
        int collectionCount = System.GC.CollectionCount(0);

        // A change in the generation-0 collection count means a collection ran since the last
        // call. The interval since the previous collection and the frame time are recorded then.
        if (lastCollectNum != collectionCount)
        {
            lastCollectNum = collectionCount;
            delta = Time.realtimeSinceStartup - lastCollect;
            lastCollect = Time.realtimeSinceStartup;
            lastDeltaTime = Time.deltaTime;
            // allocMem still holds the previous call's reading here, so this approximates the heap
            // size just before the collection.
            collectAlloc = allocMem;
        }

        allocMem = (int) System.GC.GetTotalMemory(false);
        peakAlloc = allocMem > peakAlloc ? allocMem : peakAlloc;

        // Growth is sampled at most every 0.3 s. A negative difference, as after a collection
        // shrinks the heap, is ignored and the previous rate is kept.
        if (Time.realtimeSinceStartup - lastAllocSet > 0.3f)
        {
            int diff = allocMem - lastAllocMemory;
            lastAllocMemory = allocMem;
            lastAllocSet = Time.realtimeSinceStartup;

            if (diff >= 0)
            {
                allocRate = diff;
            }
        }

        var text = new StringBuilder();
        text.Append("Currently allocated: ");
        // Bytes are divided by 1,000,000, so the figures are decimal megabytes.
        text.Append((allocMem/1000000F).ToString("0"));
        text.Append("mb\n");

        text.Append("Peak allocated: ");
        text.Append((peakAlloc/1000000F).ToString("0"));
        text.Append("mb (last\tcollect ");
        text.Append((collectAlloc/1000000F).ToString("0"));
        text.Append(" mb)\n");

        text.Append("Allocation rate: ");
        text.Append((allocRate/1000000F).ToString("0.0"));
        text.Append("mb\n");

        text.Append("Collection frequency: ");
        text.Append(delta.ToString("0.00"));
        text.Append("s\n");

        text.Append("Last collect delta: ");
        text.Append(lastDeltaTime.ToString("0.000"));
        text.Append("s (");
        // GetMemText runs from FixedUpdate, where Time.deltaTime returns the fixed timestep, e.g.
        // 0.02 shows as 50.0.
        text.Append((1/lastDeltaTime).ToString("0.0"));
        text.Append(")");

        return text.ToString();
    }

    #endregion
}
