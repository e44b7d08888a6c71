<%@ Application Language="C#" %>
<script runat="server">
    void Session_Start(object sender, EventArgs e)
    {
        Session["LangID"] = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["LangID"]);
    }
</script>
