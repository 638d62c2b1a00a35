<%@ Page Language="C#" Inherits="PelvoZa.MapServer.Default" %>
<html><body>District map server</body></html>
