/*
 * Plain data holder for one menu entry: title, icon source name, two boolean flags (bLabel,
 * IsMiniMenu) and a Uri link.
 */
using System;

namespace Landalin.Calberix.GreenUp.UI.Screens.Models
{
    public class MenuItem
    {
        public string Title { get; set; }

        public string IconSource { get; set; }

        public bool bLabel { get; set; }

        public Uri Link { get; set; }

        public bool IsMiniMenu { get; set; }
    }
}
