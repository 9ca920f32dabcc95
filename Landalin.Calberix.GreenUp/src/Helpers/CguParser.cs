/*
 * Reads an XML stream: ParseData turns each block element into a CGUTemplateModel and GetVersion
 * reads the first version element as an integer. Each method opens its own XmlReader from the
 * stream's current position, so using both on one stream needs it rewound between calls.
 */
using Landalin.Calberix.GreenUp.UI.Screens.Models;
using MvvmHelpers;
using System.IO;
using System.Xml;

namespace Landalin.Calberix.GreenUp.Helpers
{
    public static class CguParser
    {
        public static ObservableRangeCollection<CGUTemplateModel> ParseData(this Stream cguFile)
        {
            var result = new ObservableRangeCollection<CGUTemplateModel>();
            int i = 1;
            using (XmlReader reader = XmlReader.Create(cguFile))
            {
                // Within a block the reader expects title, then a sibling text, then controlType;
                // each ReadElementContentAsString moves past the element it read, so this order
                // matters.
                while (reader.ReadToFollowing("block"))
                {
                    reader.ReadToDescendant("title");
                    var title = reader.ReadElementContentAsString();
                    reader.ReadToNextSibling("text");
                    var description = reader.ReadElementContentAsString();
                    reader.ReadToFollowing("controlType");
                    var acceptText = string.Empty;
                    var refuseText = string.Empty;
                    // Checkbox reads acceptText, RadioButton reads acceptText then refuseText, and
                    // any other control type leaves both empty.
                    switch (reader.ReadElementContentAsString())
                    {
                        case "Checkbox":
                            reader.ReadToNextSibling("acceptText");
                            acceptText = reader.ReadElementContentAsString();
                            break;
                        case "RadioButton":
                            reader.ReadToNextSibling("acceptText");
                            acceptText = reader.ReadElementContentAsString();
                            reader.ReadToNextSibling("refuseText");
                            refuseText = reader.ReadElementContentAsString();
                            break;
                        default:
                            break;
                    }
                    // Models are numbered from 1 in document order, so the third block gets 3, and
                    // false is passed for every block.
                    result.Add(new CGUTemplateModel(title, description, acceptText, false, i));
                    i++;
                }
                return result;
            }
        }
        public static int GetVersion(this Stream cguFile)
        {
            using (XmlReader reader = XmlReader.Create(cguFile))
            {
                reader.ReadToFollowing("version");
                // int.Parse throws FormatException when the version text is not an integer.
                return int.Parse(reader.ReadElementContentAsString());
            }
        }
    }
}
