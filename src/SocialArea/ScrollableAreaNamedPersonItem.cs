/*
 * Extends the person item by writing each person's name into the name text mesh of the matching
 * slot, cut short to fit a width limit.
 */
using UnityEngine;


namespace SocialArea {
    //helper class to show person with avatar and name
    public class ScrollableAreaNamedPersonItem : ScrollableAreaPersonItem {
        [SerializeField]
        private int MaxTextSize = 100;

        [SerializeField]
        protected TextMeshController[] _nameTextMesh;

        protected override void RefreshTexts(PersonDispalyData data, int index) {
            base.RefreshTexts(data, index);
            ApplyName(data, index);
        }

        //apply names
        protected void ApplyName(PersonDispalyData data, int index) {
            if (!string.IsNullOrEmpty(data.Name)) {
                //obcut long names
                string nameAsString = data.Name;
                // Drops the last character until the measured width is at most MaxTextSize; an
                // empty name leaves that slot's text unchanged.
                while (_nameTextMesh[index].WidthText(nameAsString) > MaxTextSize) {
                    nameAsString = nameAsString.Substring(0, nameAsString.Length - 1);
                }
                _nameTextMesh[index].SetText(nameAsString);
            }
        }
    }
}
