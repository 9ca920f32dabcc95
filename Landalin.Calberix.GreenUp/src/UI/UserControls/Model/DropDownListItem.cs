/*
 * Pairs a display text and an image path with the arbitrary object that a drop-down entry stands
 * for.
 */
using System;

namespace Landalin.Calberix.GreenUp.UI.UserControls.Model
{
    public class DropDownListItem
    {
        public object Item { get; set; }
        public string Value { get; set; }
        public string ImagePath { get; set; }

        public DropDownListItem(string value, string imagePath, Object item)
        {
            Value = value;
            ImagePath = imagePath;
            Item = item;
        }
    }
}
