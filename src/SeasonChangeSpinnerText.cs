/*
 * On each enable, shows the next localized text from a list shuffled once on the first enable,
 * wrapping to the start after the last.
 */
using UnityEngine;
using System.Collections.Generic;

public class SeasonChangeSpinnerText : MonoBehaviour
{
    [SerializeField]
    private List<LangElement> _avaliableItems;

    [SerializeField]
    private TextMeshController _textMeshController;

    private List<LangElement> randomizedList;

    private int _showIndex;

    private void OnEnable()
    {
        if(randomizedList == null)
        {
            randomizedList = new List<LangElement>();
            // Removing random picks from a copy gives each ordering an equal chance and leaves the
            // serialized list as it was.
            var tmpList = new List<LangElement>(_avaliableItems);
            while(tmpList.Count>0)
            {
                var index = UnityEngine.Random.Range(0, tmpList.Count);
                randomizedList.Add(tmpList[index]);
                tmpList.RemoveAt(index);
            }
        }

        // An empty list shows nothing and leaves the previous text.
        if (randomizedList.Count > 0)
        {
            _textMeshController.Text = LangManager.GetText(randomizedList[_showIndex]);
            _textMeshController.Commit();
            _showIndex++;
            if (_showIndex >= randomizedList.Count)
            {
                _showIndex = 0;
            }
        }
    }
}
