// A stand-in for the AjaxControlToolkit package, which NuGet does not serve here.
// It gives the types that the pages' designer fields and markup name, with only the members
// that the markup sets; it renders nothing of the toolkit's client behaviour.
namespace AjaxControlToolkit
{
    public class ToolkitScriptManager : System.Web.UI.ScriptManager
    {
    }

    public class CalendarExtender : System.Web.UI.Control
    {
        public string TargetControlID { get; set; }
        public string Format { get; set; }
    }

    public class ModalPopupExtender : System.Web.UI.Control
    {
        public string TargetControlID { get; set; }
        public string PopupControlID { get; set; }
        public string CancelControlID { get; set; }
        public string BackgroundCssClass { get; set; }
    }
}
