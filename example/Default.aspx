<%@ Page Language="C#" %>
<%@ Register Assembly="IxtaLio.Net.Examples" Namespace="IxtaLio.Net.Examples" TagPrefix="IxtaLio" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e) {
        ContactForm.UseDebug = SearchForm.UseDebug = Request.QueryString["debug"] == "true";
    }

    protected void Save_Click(object sender, EventArgs e) {
        Saved.Text = "Saved " + Server.HtmlEncode(Email.Text);
    }

    protected void Search_Click(object sender, EventArgs e) {
        Found.Text = "Searched for " + Server.HtmlEncode(Query.Text);
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>VirtualForm example</title>
    <script src="/node_modules/jquery/dist/jquery.min.js"></script>
    <script src="/node_modules/jquery-validation/dist/jquery.validate.min.js"></script>
</head>
<body>
<form runat="server">
    <asp:ScriptManager runat="server" />
    <h2>Contact</h2>
    <IxtaLio:VirtualForm ID="ContactForm" runat="server" SubmitButtonId="Save">
        Name <asp:TextBox ID="Name" runat="server" CssClass="required" />
        Email <asp:TextBox ID="Email" runat="server" CssClass="required email" />
        <asp:LinkButton ID="Save" runat="server" OnClick="Save_Click">Save</asp:LinkButton>
        <asp:Label ID="Saved" runat="server" />
    </IxtaLio:VirtualForm>
    <h2>Search</h2>
    <asp:UpdatePanel runat="server"><ContentTemplate>
        <IxtaLio:VirtualForm ID="SearchForm" runat="server" SubmitButtonId="Search">
            Email <asp:TextBox ID="Query" runat="server" CssClass="required email" />
            <asp:Button ID="Search" runat="server" Text="Search" OnClick="Search_Click" />
            <asp:Label ID="Found" runat="server" />
        </IxtaLio:VirtualForm>
    </ContentTemplate></asp:UpdatePanel>
    <h2>Unchecked (its SubmitButtonId names no control)</h2>
    <IxtaLio:VirtualForm ID="NoteForm" runat="server" SubmitButtonId="NoSuchButton">
        Note <asp:TextBox ID="Note" runat="server" CssClass="required" />
        <asp:Button ID="Send" runat="server" Text="Send" />
    </IxtaLio:VirtualForm>
</form>
</body>
</html>
