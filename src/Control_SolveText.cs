/*
 * Turns a byte array into a rich-text grid of squares for Text_Solve, one coloured square per
 * byte; the button only logs clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class Control_SolveText : MonoBehaviour
{
    public Button MyButton;

    public Text Text_Solve;

    public void Init(byte[] bytes)
    {
        StringBuilder sb = new StringBuilder();

        // bytes[0] is the row width, and cell (row i, column j) is read from index 1 + i * nSize +
        // j. Example: nSize 3 and 10 bytes give 3 rows that read bytes 1 to 9.
        int nSize = bytes[0];
        int nLine = bytes.Length / nSize;

        for (int i = 0; i < nLine; ++i)
        {
            for (int j = 0; j < nSize; ++j)
            {
                if (bytes[j + i * nSize + 1] == 255)
                {
                    // 255 draws a fully transparent square, which keeps the grid spacing while
                    // leaving the cell blank.
                    sb.Append("<color=#ffffff00>■</color>");
                }
                else if (bytes[j + i * nSize + 1] == 0)
                {
                    sb.Append("<color=black>");
                    sb.Append("■");
                    sb.Append("</color>");
                }
                else
                {
                    sb.Append("<color=#");
                    // Any other value is turned into a hex colour by Util.GetHexColor.
                    sb.Append(Util.GetHexColor(bytes[j + i * nSize + 1]));
                    sb.Append(">■");
                    sb.Append("</color>");
                }
            }

            // Line breaks go only between rows, so the text has no trailing empty line.
            if (i < nLine - 1)
                sb.AppendLine();
        }

        Text_Solve.text = sb.ToString();
    }

    private void Awake()
    {
        MyButton.onClick.AddListener(() =>
        {
            Debug.Log("OnClick This");
        });
    }
}
