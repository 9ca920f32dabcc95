/*
 * Plain data holder for a title string and a content string.
 */
namespace Landalin.Calberix.GreenUp.UI.Screens.Models
{
    public class ErrorModel
    {
        public string Title { get; set; }

        public string Content { get; set; }
    }
}
