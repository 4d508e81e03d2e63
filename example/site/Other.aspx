<%@ Page MasterPageFile="~/Other.master" %>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server">
<WebPartPages:WebPart Title="Welcome" runat="server">Welcome text</WebPartPages:WebPart>
<WebPartPages:WebPart runat="server">Untitled text</WebPartPages:WebPart>
<WebParts:WebPartZone ID="Main" runat="server">
	<WebPartPages:WebPart Title="Q&amp;A &lt;new&gt;" runat="server">First post</WebPartPages:WebPart>
	<WebPartPages:WebPart Title="Second" runat="server">Second post</WebPartPages:WebPart>
</WebParts:WebPartZone>
<WebParts:WebPartZone ID="Empty" runat="server" />
</asp:Content>
