<%@ Page Language="C#" Inherits="home_design" %>
<!DOCTYPE html>
<html>
<head><title>Hospital details</title></head>
<body>
<form runat="server">
<h1><asp:Label ID="lbl_hos_name" runat="server" /></h1>
<p>Emergency: <asp:Label ID="lblemergency_no" runat="server" /></p>
<img id="Image1" runat="server" alt="Hospital" />
<h2>About <asp:Label ID="lbl_hos_name1" runat="server" /></h2>
<p><asp:Label ID="lblabout_us" runat="server" /></p>
<p>Address: <asp:Label ID="lbladdress" runat="server" /></p>
<p>Landmark: <asp:Label ID="lblland_mark" runat="server" /></p>
<p>Ambulance: <asp:Label ID="lblambu" runat="server" /></p>
<p>Blood bank: <asp:Label ID="lbl_blood_bank" runat="server" /></p>
<p>Mediclaim: <asp:Label ID="lblmedi" runat="server" /></p>
<p>Notice: <asp:Label ID="lblnotice" runat="server" /></p>
<p>Customer support: <asp:Label ID="lblemergency_no1" runat="server" /></p>
<asp:Image ID="ImageButton1" runat="server" />
</form>
</body>
</html>
