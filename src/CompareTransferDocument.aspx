<%@ Page Language="C#" AutoEventWireup="true" Inherits="Reports_CompareTransferDocument" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Compare Transfer Document</title>
    <script type="text/javascript" src="Scripts/datelist.js" charset="utf-8"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <p><asp:Label ID="Label2" runat="server" /> <asp:DropDownList ID="ddListDocType" runat="server" /></p>
        <p><asp:RadioButton ID="rd1" runat="server" GroupName="date" />
            <select id="day1" name="day1"></select> <select id="month1" name="month1"></select> <select id="year1" name="year1"></select></p>
        <p><asp:RadioButton ID="rd2" runat="server" GroupName="date" />
            <select id="month2" name="month2"></select> <select id="year2" name="year2"></select></p>
        <p><asp:RadioButton ID="rd3" runat="server" GroupName="date" />
            <select id="day3" name="day3"></select> <select id="month3" name="month3"></select> <select id="year3" name="year3"></select>
            <asp:Label ID="Label5" runat="server" />
            <select id="day4" name="day4"></select> <select id="month4" name="month4"></select> <select id="year4" name="year4"></select></p>
        <p><asp:Label ID="Label3" runat="server" /> <asp:DropDownList ID="DdlProductlevel1" runat="server" /></p>
        <p><asp:Label ID="Label4" runat="server" /> <asp:DropDownList ID="DdlProductlevel2" runat="server" /></p>
        <asp:UpdatePanel ID="updatePanelOK" runat="server">
            <ContentTemplate><asp:Button ID="bntOK" runat="server" OnClick="bntOK_Click" /></ContentTemplate>
        </asp:UpdatePanel>
        <asp:UpdateProgress ID="PageUpdateProgress" runat="server">
            <ProgressTemplate>Loading...</ProgressTemplate>
        </asp:UpdateProgress>
        <asp:UpdatePanel ID="updateGrid" runat="server">
            <ContentTemplate><asp:Label ID="lbTable" runat="server" /></ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
