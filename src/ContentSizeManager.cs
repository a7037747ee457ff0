/*
 * Each frame, sizes rt to the inspector width and a height of this object's TextMeshPro line count
 * times a multiplier that Start fixes at 30.
 */
using UnityEngine;
using TMPro;

public class ContentSizeManager : MonoBehaviour
{
    public RectTransform rt;
    public int lines_of_text;
    public int width, height, height_multiplier;

    void Start()
    {
        height_multiplier = 30;
    }

    private void Update()
    {
        lines_of_text = transform.GetComponent<TextMeshProUGUI>().textInfo.lineCount;

        Debug.Log("number of lines text: " + lines_of_text);

        // For example, 4 lines give a height of 4 × 30 = 120.
        height = lines_of_text * height_multiplier;
        rt.sizeDelta = new Vector2(width, height);
    }
}
