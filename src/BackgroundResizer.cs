using UnityEngine;

/// <summary>
/// Scales the background texture to cover the area between two anchors, keeping its aspect ratio.
/// </summary>
public class BackgroundResizer : MonoBehaviour
{
	
	public GameObject TopLeft;
	public GameObject BottomRight;

	public UITexture Texture;

	private Vector3 SizeWidget = Vector3.zero;
	public float CurTime = 0.0f;
	public float timeRecalculate = 0.0f;

	public bool IsLoadingTexture = true;

	// Use this for initialization
	void Start ()
	{
		CurTime = 0.0f;
		SizeWidget = Vector3.zero;

		string scene = Application.loadedLevelName;

		string backgroundName = BackgroundsConfig.GetBackgroundName(scene);

		if(IsLoadingTexture)
		{
			UnityEngine.Texture texture = Resources.Load(BackgroundsConfig.BackgroundsDir + "/" + backgroundName) as UnityEngine.Texture;
			if(texture == null)
			{
				//метод срабатывает когда не надо врублять лоадинг а врубает спняш а он оперделённую картинку грузит при первом запуске
				if(Texture != null)
				{
					// With no texture, the background widget is hidden.
					Texture.gameObject.SetActive(false);
				}

				return;
			}

			if(Texture != null)
			{
				Texture.mainTexture = texture;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (TopLeft == null || BottomRight == null)
		{
			return;
		}

		//менял так как когда меняешь с планшет на телефон все сбивается изза Screen.width и height
		float width = (Mathf.Abs(TopLeft.transform.localPosition.x) + Mathf.Abs(BottomRight.transform.localPosition.x));
		float height = Mathf.Abs (TopLeft.transform.localPosition.y) + Mathf.Abs (BottomRight.transform.localPosition.y);

		if (width != SizeWidget.x || height != SizeWidget.y)
		{
			SizeWidget = new Vector3(width, height, 1.0f);
			Recalculate ();
		}

		timeRecalculate += Time.deltaTime;
		// Zeroing the cached size forces a recalculation at least every 5 seconds.
		if (timeRecalculate > 5.0f)
		{
			timeRecalculate -= 5.0f;
			SizeWidget = Vector3.zero;
		}
	}

	private void Recalculate()
	{
		if (Texture.mainTexture == null)
		{
			return;
		}

		float width = Texture.mainTexture.width;
		float height = Texture.mainTexture.height;

		float newWidth;
		float newHeigth;

		// Fit height first. If that leaves the width short, fit width instead. For example, a
		// 1024x512 texture in a 1200x400 area gives 800 wide, which is too narrow, so it becomes
		// 1200x600.
		float percent = (SizeWidget.y / (height / 100.0f));

		newWidth = (width / 100.0f) * percent; 
		newHeigth = SizeWidget.y;
		if (newWidth < SizeWidget.x)
		{
			percent = SizeWidget.x / (width / 100.0f);
			newHeigth = (height / 100.0f) * percent;
			newWidth = SizeWidget.x;
		}

		Texture.transform.localScale = new Vector3(newWidth, newHeigth, 1.0f);
	}

}
