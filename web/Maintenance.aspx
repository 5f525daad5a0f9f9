<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><title>Maintenance</title></head>
<body>
<h2>Site under maintenance</h2>
<p>The site is under maintenance. Please try again later.</p>
</body>
</html>
