/*
 * Shows an integer with one sprite per character of its decimal text, naming each sprite by that
 * character. Unused sprite slots are hidden, and the parent shifts along x by DigitOffset for each
 * hidden slot.
 */
using UnityEngine;

public class MeshNumbersController : MonoBehaviour
{
    public Transform NumbersParent;
    public tk2dBaseSprite[] Numbers;

    public int DigitOffset = 12;

    public void SetNumber(int targetNumber)
    {
        var numberChars = targetNumber.ToString().ToCharArray();
        
        if (numberChars.Length <= Numbers.Length)
        {
            // Reset first so the shift below does not pile onto the previous call's shift.
            NumbersParent.localPosition = new Vector3(0, 0, 0);

            var positionOffset = 0f;
            
            for (int i = 0; i < Numbers.Length; i++)
            {
                if (numberChars.Length > i)
                {
                    Numbers[i].gameObject.SetActive(true);
                    CheckValue(i, numberChars[i]);
                }
                else
                {
                    // With 4 sprites and the number 42, two slots are hidden, so the parent moves
                    // 24 units.
                    positionOffset += DigitOffset;
                    Numbers[i].gameObject.SetActive(false);
                }
            }

            NumbersParent.localPosition += new Vector3(positionOffset, 0, 0);
            
        }
        else
        {
            Debug.LogError("cannot display");
        }
    }

    void CheckValue(int spriteIndex, char value)
    {
        var name = new string(value, 1);
        
        Numbers[spriteIndex].SetSprite(name);
    }
}
