/*
 * Builds the client-side script and markup fragments of a two-person chat window from request
 * values, putting them into Literal controls and a label. Page_Load sets every fragment on each
 * request, with no postback check. The send script reads the toolbar state, turns smiley tokens
 * into images, and echoes the message into the 'contents' element. It then points the 'fr_send'
 * frame at m_message_send.aspx with from, to and msg values. The buzz script shakes the parent
 * window and calls the same page with buzz=y.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebMessenger
{
	/// <summary>
	/// Summary description for conversation.
	/// </summary>
	public class im_fr_conversation : System.Web.UI.Page
	{
		/// <summary>
		/// Holds the recipient's first and last name joined by a space and HTML-encoded, so markup
		/// in either name shows as text.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblUserToIM;
		/// <summary>
		/// Receives the helper script blocks that the click handlers below call: addText, savePage,
		/// shake, toggleBox, scrollDiv and replace.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litJS;
		/// <summary>
		/// Holds a script that repositions the colour and icon layers against the height of
		/// 'contents' when it runs.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litJS2;
		protected System.Web.UI.WebControls.Literal litBody;
		/// <summary>
		/// These literals hold bare script statements with no script tags, and each refers to the
		/// clicked element through 'this'.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litIconClick;
		protected System.Web.UI.WebControls.Literal litFontColorClick;
		/// <summary>
		/// Bold, italic and underline keep their on state only as the button background colour:
		/// lightblue, #6699cc or #99cccc. The send script compares against those exact strings, so
		/// changing a colour here means changing it in litSendMsg too.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litFontBoldClick;
		protected System.Web.UI.WebControls.Literal litFontItalicClick;
		protected System.Web.UI.WebControls.Literal litFontUndLnClick;
		protected System.Web.UI.WebControls.Literal litBuzz;
		protected System.Web.UI.WebControls.Literal litSendMsg;
		/// <summary>
		/// The send script finds this input by the id 'txtMessage', rewrites its value, then clears
		/// it and puts the focus back.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputText txtMessage;

		/// <summary>
		/// Attached to Load in InitializeComponent.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// A double quote used to delimit the attribute values written into litBody.
			string x = "\"";
			// The ID is JavaScript-encoded so it fits in a single-quoted script string, then
			// attribute-encoded because that script sits inside a double-quoted attribute. It
			// names the opener's slot 'c' plus the ID, so ID 42 clears window.opener['c42'] on
			// unload.
			string recipient = HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(Request["RecipientUserID"]));
			// Encoding is applied three times, innermost first. HTML encoding makes the name show
			// as text once innerHTML inserts it. JavaScript encoding fits it into a single-quoted
			// string, and attribute encoding fits it into the markup around the send script. The
			// local echo uses Maroon and the sent copy uses Blue when no colour is chosen.
			string senderName = HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(Request["SenderFName"])));

			//************** <BODY> 

			litBody.Text = "onload=" + x + "this.focus();" + 
								"try{" +
								"document.getElementById('contents').style.height='95%';" +
								"document.getElementById('divIcons').style.visibility='hidden';" +
								"document.getElementById('divIcons').style.top=document.getElementById('contents').offsetHeight-27;" +
								"document.getElementById('divColors').style.visibility='hidden';\tdocument.getElementById('divColors').style.top=document.getElementById('contents').offsetHeight-64;" +
								"}catch(e){}" +
								x + " onContextMenu=" + x + "return false" + x +" onUnload=" + x + "try{window.opener['c" + recipient + "'] = null}catch(e){}" + x + " onBeforeUnload=" + x + "try{window.opener['c" + recipient + "'] = null}catch(e){}" + x +
								" onresize=" + x + "try{document.getElementById('divIcons').style.visibility='hidden';document.getElementById('divColors').style.visibility='hidden';\tdocument.getElementById('divColors').style.top=document.getElementById('contents').offsetHeight-64;document.getElementById('divIcons').style.top=document.getElementById('contents').offsetHeight-27;}catch(e){}" + x;

								// A trailing space keeps the last attribute apart from whatever
								// the markup writes after this literal.
								litBody.Text = litBody.Text + " ";
			
			//****************

			lblUserToIM.Text = HttpUtility.HtmlEncode(Request["RecipientFName"] + " " + Request["RecipientLName"]);

			// addText adds a DIV only when content is not the single character '>'. It scrolls
			// with doScroll where document.all exists, and otherwise calls parent.scrollDiv.
			litJS.Text = "<script>function addText(content){if(content!='>'){var newDiv = document.createElement('DIV');newDiv.innerHTML = content;document.getElementById('contents').appendChild(newDiv);var IE4 = document.all? true : false; try{ if (IE4){    contents.doScroll('scrollbarPageDown')}else{parent.scrollDiv()};}catch(e){}}} </script>"; 
   
			// savePage copies the outerHTML of 'contents' into a new window named 'newwin' as a
			// complete document. It then names the current window 'main'.
			litJS.Text = litJS.Text + "<script>function savePage(){OpenWindow=window.open('', 'newwin', 'height=450,width=350,resizeable=yes,toolbar=no,scrollbars=auto,menubar=yes');OpenWindow.document.write('<TITLE>Save Conversation</TITLE>');OpenWindow.document.write('<BODY BGCOLOR=white topmargin=0 leftmargin=0 rightmargin=0 bottommargin=0>');OpenWindow.document.write(contents.outerHTML);OpenWindow.document.write('</BODY>');OpenWindow.document.write('</HTML>');OpenWindow.document.close();self.name='main'}</script>";

			// shake moves the parent window round a square of side i for i from 20 down to 1, n
			// times each. Each square ends where it began. With the buzz handler's n of 2 that is
			// 20 × 2 × 4 = 160 moveBy calls.
			litJS.Text = litJS.Text + "<SCRIPT LANGUAGE='JavaScript'>function shake(n){if (parent.moveBy){for (i = 20; i > 0; i--) {for (j = n; j > 0; j--) {parent.moveBy(0,i);parent.moveBy(i,0);parent.moveBy(0,-i);parent.moveBy(-i,0);}}}}  </script>";
  
			//Function to switch layers on or off
			litJS.Text = litJS.Text + "<script type='text/javascript'>function toggleBox(szDivID, iState) {   var obj = document.layers ? document.layers[szDivID] :   document.getElementById ?  document.getElementById(szDivID).style :   document.all[szDivID].style;   obj.visibility = document.layers ? (iState ? 'show' : 'hide') :   (iState ? 'visible' : 'hidden');}</script>";
  
			//Function to scroll to bottom on document div region
			litJS.Text = litJS.Text + "<script type='text/javascript'>function scrollDiv() { var el; if (document.getElementById && (el = document.getElementById('contents')) && ('undefined' != typeof el.scrollTop)) { el.scrollTop = 0; el.scrollTop = 5000; } } </script>";

			//function to find and replace text
			litJS.Text = litJS.Text + "<script>function replace(string,text,by) {var strLength = string.length, txtLength = text.length;if ((strLength == 0) || (txtLength == 0)) return string;var i = string.indexOf(text);if ((!i) && (text != string.substring(0,txtLength))) return string;if (i == -1) return string;" +
				"\tvar newstr = string.substring(0,i) + by;if (i+txtLength < strLength)newstr += replace(string.substring(i+txtLength,strLength),text,by);\treturn newstr;}</script>";

			//Adjust color pallette and icon layer positions - can be inside any function and will be called at runtime 
			
			litJS2.Text = "<script>document.getElementById('divColors').style.top=document.getElementById('contents').offsetHeight-64;document.getElementById('divIcons').style.top=document.getElementById('contents').offsetHeight-27</script>";
			

			//When clicking on Icons tool fucntion below
			litIconClick.Text = "if( document.getElementById('divIcons').style.visibility=='hidden'){toggleBox('divIcons',1);toggleBox('divColors',0)}else{ toggleBox('divIcons',0)}"; 

			//When clicking on Color tool fucntion below
			litFontColorClick.Text ="if( document.getElementById('divColors').style.visibility=='hidden'){toggleBox('divColors',1);toggleBox('divIcons',0)}else{toggleBox('divColors',0)}";				

			//When clicking on Bold tool fucntion below
			litFontBoldClick.Text = "if(this.style.backgroundColor=='lightblue'){" +
										  "   this.style.backgroundColor='#f2f5fa'" +
									      "} " +
										  "else " +
										  "{this.style.backgroundColor='lightblue'}";													
			
			//When clicking on Italic tool fucntion below
			litFontItalicClick.Text = "if(this.style.backgroundColor=='#6699cc'){" +
				"this.style.backgroundColor='#f2f5fa'" +
				"}else" +
				"{this.style.backgroundColor='#6699cc'}";														

			//When clicking on U tool fucntion below
			litFontUndLnClick.Text ="if(this.style.backgroundColor=='#99cccc'){" +
										   "this.style.backgroundColor='#f2f5fa'" +
										   "} " +
										   "else" +
										   "{this.style.backgroundColor='#99cccc'}";

			//**************** BUZZ supporting Javascript
			
			litBuzz.Text = "shake(2);" +
				"frames['fr_send'].location.href='m_message_send.aspx?buzz=y&from=" +
				HttpUtility.UrlEncode(Request["SenderUserID"]) + "&to=" +
				HttpUtility.UrlEncode(Request["RecipientUserID"]) + "';return false";


			//**************** SEND MESSAGE supporting Javascript

			litSendMsg.Text = "if(document.getElementById('txtMessage').value!=''){" +
				"if(document.getElementById('bld').style.backgroundColor=='lightblue'){vBld = '<b>'}else{vBld=''};" +
				"if(document.getElementById('itl').style.backgroundColor=='#6699cc'){vItl = '<i>'}else{vItl=''};" +
				"if(document.getElementById('und').style.backgroundColor=='"+
				"#99cccc'){vUnd = '<u>'}else{vUnd=''};\tif(document.frm.txtColor.value==''){tclrS='Maroon';tclrR='Blue';}else{tclrR=document.frm.txtColor.value;tclrS=document.frm.txtColor.value;};" +
				"document.getElementById('txtMessage').value = replace(document.getElementById('txtMessage').value,':))','&nbsp; <img align=bottom src=graphics/icon_laugh2.gif>');" +
				"document.getElementById('txtMessage').value = replace(document.getElementById('txtMessage').value,':-O','&nbsp; <img align=bottom src=graphics/icon_surprise2.gif>');" +
				"document.getElementById('txtMessage').value = replace(document.getElementById('txtMessage').value,':)','&nbsp; <img align=bottom src=graphics/icon_smiley2.gif border=0 width=16 height=17 >');" +
				"document.getElementById('txtMessage').value = replace(document.getElementById('txtMessage').value,';)','&nbsp; <img align=bottom src=graphics/icon_wink2.gif>');" +
				"document.getElementById('txtMessage').value = replace(document.getElementById('txtMessage').value,':(','&nbsp; <img align=bottom src=graphics/icon_frown2.gif>');" +
				"document.getElementById('txtMessage').value = replace(document.getElementById('txtMessage').value,':D','&nbsp; <img align=bottom src=graphics/icon_bigsmile2.gif>');" +
		
				"document.getElementById('contents').innerHTML='<font color='+tclrS+' face=\\''+ document.getElementById('fnt').value+ '\\' size='+document.getElementById('fntSze').value+'>'+document.getElementById('contents').innerHTML+'" + senderName +
				"><font color='+tclrS+' face=\\''+ document.getElementById('fnt').value+'\\' size='+document.getElementById('fntSze').value+'>'+vBld+vUnd+vItl+document.getElementById('txtMessage').value+'<br>';" +
				"try{contents.doScroll('scrollbarPageDown')}catch(e){scrollDiv()};" +
				"frames['fr_send'].location.href='m_message_send.aspx?fromFName='+encodeURIComponent('<font size=2 color='+tclrR+'>" + senderName +
				"')+'&from=" + HttpUtility.UrlEncode(Request["SenderUserID"])+ "&to=" + HttpUtility.UrlEncode(Request["RecipientUserID"])+ "&msg='+encodeURIComponent('<font color='+tclrR+' face=\\''+ document.getElementById('fnt').value+'\\' size='+document.getElementById('fntSze').value+'>'+vBld+vUnd+vItl+document.getElementById('txtMessage').value);" +
				"document.getElementById('txtMessage').value='';document.getElementById('txtMessage').focus();}else{ document.getElementById('txtMessage').focus()}";
		
		
		
		
		

		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so that Page_Load is already attached to
		/// Load before the page lifecycle goes on.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Raises the Init event for the page and its handlers.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
