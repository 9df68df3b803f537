/*
 * Lays out one dialog bubble: the label text, a background sprite chosen by whether it is a
 * question or an answer, and a height that AddNewDialog uses to stack the next bubble.
 */
using UnityEngine;

public class GameDialogTextController : MonoBehaviour
{
    public enum TypeText { Question, Answer}
    public enum PositionText { Position_1, Position_2, Position_3 }

    public UILabel Label;
    public UISprite Background;

    private TypeText mTypeText;
    private PositionText mPositionText;

    public void Init(string text, TypeText type)
    {
        Label.text = text;
        mTypeText = type;
        SetTextureFromTypeText();
    }

    public void SetTextureFromTypeText()
    {
        string name = "dailog1_00";
        if (mTypeText == TypeText.Question)
        {
            name = "dailog2_00";
        }
        // Height is the label's rendered height plus 20, with a minimum of 80. A label 40 tall at
        // scale 1 gives 60, raised to 80; one 90 tall gives 110. Width is fixed at 1000.
        Label.transform.localPosition = new Vector3(mTypeText == TypeText.Question ? -425 : -450, 0, 0);
        Label.depth = 10;

        float heigth = Label.relativeSize.y * Label.transform.localScale.y + 20;
        heigth = heigth <= 80 ? 80 : heigth;

        Background.spriteName = name;
        Background.depth = 9;
        Background.MakePixelPerfect();
        Background.transform.localScale = new Vector3(1000, heigth, 1);
    }

    public float GetHeightDialog()
    {
        return Background.transform.localScale.y;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Answers sit 25 units to the right of questions.
    /// </summary>
    public float GetPositionX()
    {
        switch (mTypeText)
        {
            case TypeText.Answer:
                return -485;
            case TypeText.Question:
                return -510;
        }
        return 0;
    }
}
