<%@ Page Language="C#" %>
<script runat="server">
    // Calls members that only run inside the site: op=products|ini|log, arg=text.
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.ContentType = "text/plain";
        string arg = Request["arg"] ?? "";
        switch (Request["op"])
        {
            case "products":
                Response.Write(string.Join("\n", AutoCompleteService.GetProducts(arg)));
                break;
            case "ini":
                string title, content;
                bool connectionError;
                bool ok = WebConfigINI.checkWebConfigINI(WebConfigINI.SectionName.WebOrderConnection, out title, out content, out connectionError);
                Response.Write(ok + "\n" + title + "\n" + content + "\n" + connectionError);
                if (ok)
                    Response.Write("\n" + WebConfigINI.DatabaseConnetion(WebConfigINI.SectionName.WebOrderConnection)
                        + "\n" + WebConfigINI.value(WebConfigINI.SectionName.WebOrderConfig, WebConfigINI.SettingName.DataSyncMaxRows)
                        + "\n" + WebConfigINI.value(WebConfigINI.SectionName.GeneralConfig, WebConfigINI.SettingName.CrmUrl));
                break;
            case "log":
                Log.writeLog(new InvalidOperationException(arg));
                Log.writeInformation(arg);
                Response.Write("logged");
                break;
        }
    }
</script>
