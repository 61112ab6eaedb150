<%@ Page language="c#" Codebehind="modCalc.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modCalc" %>
<html>
<head>
<script>
function key(k){var d=document.getElementById('display');if(k=='C')d.value='';else if(k=='='){if(/^[-+*\/.()0-9 ]+$/.test(d.value)){try{d.value=String(eval(d.value));}catch(e){d.value='Error';}}}else d.value+=k;}
</script>
</head>
<body>
<input type="text" id="display" size="20" /><br />
<script>
var keys=['7','8','9','/','4','5','6','*','1','2','3','-','0','.','=','+','C'];
for(var i=0;i<keys.length;i++)document.write('<input type="button" value="'+keys[i]+'" style="width:36px" onclick="key(this.value)" />'+(i%4==3?'<br />':''));
</script>
</body>
</html>
