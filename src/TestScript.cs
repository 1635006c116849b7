/*
 * On start, removes trailing characters from InputName one at a time until its measured width fits
 * MaxTextSize, then displays the result.
 */
using UnityEngine;

public class TestScript : MonoBehaviour
{
    public TextMeshController TextMeshController;
    public string InputName;
    public float MaxTextSize = 100f;
    
    void Start ()
	{
	    var name = InputName;

	    while (TextMeshController.WidthText(name) > MaxTextSize)
	    {
	        name = name.Substring(0, name.Length-1);
	    }

        TextMeshController.SetText(name);
	}
}
