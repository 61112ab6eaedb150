/*
 * Renders a user's personal view page: it checks that the encrypted Key parameter decrypts to the
 * UserID parameter, picks a view id, and reads each portal that belongs to a group together with
 * this user's placement of it in that view. Page_Load turns each row into an absolutely positioned
 * portal window through BuildPortal, collects matching arguments for a client-side drag script
 * into modInit and modInit2, and writes the JavaScript that opens dialog and admin popups. A
 * second pass over the same portal rows builds the hidden portals menu, with a checked or
 * unchecked entry per portal. The element names BuildPortal writes (the portal div, the fr_
 * iframe, the c content div and the resizehandle_ image) must match the names used in the scripts
 * Page_Load emits. Calendar1_DayRender adds fixed labels to calendar days.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Globalization;
using System.Security.Cryptography;
using MySql.Data.MySqlClient;

namespace Intranet
{
	/// <summary>
	/// Summary description for content_myviews.
	/// </summary>
	public class content_myviews : System.Web.UI.Page
	{
	    /// <summary>
	    /// Page_Load writes the portal menu into modMenu, the concatenated portal windows into
	    /// modContent and the opening of the SET_DHTML call into modInit.
	    /// </summary>
	    protected System.Web.UI.WebControls.Literal modMenu, modContent, modInit, modColor;
        protected System.Web.UI.WebControls.Calendar myCalendar;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.HtmlControls.HtmlTableRow Header_Calendar;
		/// <summary>
		/// Holds the view id in use; Page_Load sets it from the vw parameter, the admin default of
		/// 1 or the user's lowest qualifying view, and then parses it as the view number for the
		/// queries.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden vw1;
		protected System.Web.UI.WebControls.Calendar Calendar1;
		protected System.Web.UI.WebControls.Label lblDateHeader;
		protected System.Web.UI.HtmlControls.HtmlInputText PlannerDaySelected;
		protected System.Web.UI.WebControls.Literal modInit2;
		protected System.Web.UI.WebControls.Literal litHours;
		protected System.Web.UI.HtmlControls.HtmlTable tblInstructions;
		protected System.Web.UI.WebControls.Literal jsOpenViewWin;
		protected System.Web.UI.WebControls.Literal jsDivSet;
		protected System.Web.UI.HtmlControls.HtmlTableRow rwRenameView;
		protected System.Web.UI.HtmlControls.HtmlTableRow rwDeleteView;
		protected System.Web.UI.WebControls.Literal litAdminStuff1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl hdnFr;
		protected System.Web.UI.HtmlControls.HtmlInputHidden uid;
		protected System.Web.UI.HtmlControls.HtmlTableRow Tr1;
		protected System.Web.UI.HtmlControls.HtmlTableRow rwSecurityView;
		protected System.Web.UI.HtmlControls.HtmlInputText PlannerTime;
		
		/// <summary>
		/// These six settings are passed together, in this order, to Decrypt when Page_Load checks
		/// the Key parameter.
		/// </summary>
		private string passPhrase =  "PASSPHRASE_PLACEHOLDER";      // can be any string
        private string saltValue = "SALT_PLACEHOLDER";        // can be any string
        private string hashAlgorithm = "SHA1";        // can be "MD5"
        private int passwordIterations = 2;          // can be any number
        private string initVector = "IV_PLACEHOLDER16"; // must be 16 bytes
        private int keySize = 256;                // can be 192 or 128
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			clsDatabaseStuff DatabaseUtils = new clsDatabaseStuff();

			MySqlDataReader dr;

			string mySQL = "";
			string MyQuote =  @"""";
			
			string EncryptedString = "";
			try
			{
				// Spaces are turned back into '+' before decrypting because a '+' inside a
				// query-string value arrives decoded as a space. Any exception here, including the
				// one Replace throws when Key is missing, ends the request with the error text.
				EncryptedString = DatabaseUtils.Decrypt(Request["Key"].Replace(" ","+"),passPhrase,saltValue,hashAlgorithm,passwordIterations,initVector,keySize);
			}
			catch(Exception)
			{
				Response.Write("Invalid Request!");
				Response.End();
			}
			
			// The decrypted text must equal the UserID parameter exactly, using an ordinal,
			// case-sensitive comparison, so a Key is only accepted with the one user id it was
			// made from.
			if(EncryptedString != Request["UserID"])
			{
				Response.Write("Invalid Request!");
				Response.End();
			}
			
			string UserID = Request["UserID"];
			// SafeUserID is the MySQL-escaped form placed inside quoted SQL literals below; the
			// raw UserID is kept for comparisons and for output, where it is encoded separately.
			string SafeUserID = MySqlHelper.EscapeString(UserID);
			
			bool isAdmin = false;
			
			// The admin test ignores case, so 'admin' also qualifies, while the Key check above
			// still needs the exact text. The attribute put into litAdminStuff1 hides the portals
			// menu when its element gets focus.
			if(UserID.ToUpper()=="ADMIN")
			{
				isAdmin = true;
				litAdminStuff1.Text="onfocus=" + MyQuote + "DivSetVisible('PortalsMenu',false);closePortalsMenu();"+ MyQuote + "";
			}
			
			modContent.Text = "";

			string viewid;
			
			// Without a vw parameter an admin gets view 1 and anyone else gets the first view id
			// returned by the query below.
			if(Request["vw"]==null)
			{
				if(isAdmin)
				{
					vw1.Value = "1";
					viewid = "1";
				}
				else
				{
					// A view qualifies when its description does not contain '~s~' or when
					// user_charts_access lists it for '~v~' followed by the user id; ORDER BY
					// viewid makes the first row the lowest qualifying id.
					mySQL = @"select viewid from user_views where (viewdesc not like '%~s~%') OR (viewid in (select chartid from user_charts_access where userid = '~v~" + SafeUserID + @"')) order by viewid";
				
					dr = DatabaseUtils.FillDataReader(mySQL);
					dr.Read();
				
					vw1.Value = dr["viewid"].ToString();
					viewid = dr["viewid"].ToString();
					dr.Close();
				}
			}
			else
			{
				// An explicit vw parameter is taken as given; the only check on it is the Int16
				// parse below.
				vw1.Value = Request["vw"];
				viewid = Request["vw"];
			}
			
			// Convert.ToInt16 throws for text that is not a whole number or lies outside -32768 to
			// 32767, so only a numeric view id reaches the SQL below; vw=3 gives v = 3 and the
			// clause viewid=3.
			int v = Convert.ToInt16(vw1.Value);

			// The right join keeps one row per portal whether or not the user placed it; Selected,
			// X, Y, Height and Width are non-null only for portals this user saved in this view,
			// and IsAdmin is non-null only when admin_security grants the user that portal. Rows
			// come ordered by group and then description.
			mySQL = ( @"select Portals.PortalID, Portals.PortalName, admin_security.userid As 'IsAdmin',Portals.PortalDesc,GroupDesc,Portals.GroupID,MaxOffLeft,MaxOffTop,Dialog,User_portals.UserID,portals.portalid,portaldesc,User_Portals.ViewID,InitHeight,InitWidth,User_Portals.PortalID AS Selected, User_Portals.X, User_Portals.Y, User_Portals.Height, User_Portals.Width  from user_portals right join portals on user_portals.portalid = portals.portalid and  user_portals.viewid="+ v + " and user_portals.userid  ='"+SafeUserID+ "' inner join portal_group on portals.groupid = portal_group.groupid  left join admin_security on admin_security.userid = user_portals.userid AND user_portals.userid = '"+ SafeUserID +"' and admin_security.portalid = user_portals.portalid  ORDER BY Portals.GroupID,PortalDesc");

			
			
			dr = DatabaseUtils.FillDataReader(mySQL);
			
			string dragMenu = "";
			string dragResize = "";
			string dragResultant = "";
			bool	DoubleClickSet = false;
			string jsDoubleClick = "";

			// modInit builds one SET_DHTML call: fixed cursor and transparency options, then a
			// comma-separated entry per draggable element, closed after the loop.
			modInit.Text = "SET_DHTML(CURSOR_MOVE,TRANSPARENT,";
			while(dr.Read())
			{
				// A non-empty Selected means the portal is placed in this view, so it is drawn at
				// its saved size and position and made draggable, subject to the guest rule below.
				if(dr["Selected"].ToString() != "")
				{
					dragResultant = BuildPortal(dr["PortalDesc"].ToString(),dr["PortalName"].ToString(),dr["IsAdmin"].ToString(),dr["Selected"].ToString(),dr["Height"].ToString(), dr["Width"].ToString(), dr["X"].ToString(), dr["Y"].ToString(), dr["Dialog"].ToString());
					if( Request["UserID"].StartsWith("guest"))
					{

					  
						/* ALLOW GUESTS TO MOVE AND RESIZE */
						string LogonClickCookie = "N";
						// Request.Cookies gives null when the cookie is absent; reading Value then
						// throws, the empty catch swallows it and LogonClickCookie stays 'N', so
						// such guests get NO_DRAG windows.
						HttpCookie objCookie = Request.Cookies["LogonClick"]; 

						   try
						   {
							 LogonClickCookie = objCookie.Value; 
						   }
						   catch(Exception)
						   {} 
					  
						if(LogonClickCookie=="Y")
						{
							// Each entry is a script expression for the drag code: the element
							// name plus flags, with MAXOFFTOP given the element's current top
							// minus 10, so a top of 100px yields 90.
							dragMenu += @"'" + dr["PortalName"].ToString() + @"'+MAXOFFTOP+(parseInt(" + dr["PortalName"].ToString() + @".style.top)-10), ";
						}
						else
						{
							dragMenu += @"'" + dr["PortalName"].ToString() + @"'+NO_DRAG+MAXOFFTOP+(parseInt(" + dr["PortalName"].ToString() + @".style.top)-10), ";
						}
					/* ALLOW GUESTS TO MOVE AND RESIZE */
					}
					else
					{
						dragMenu += @"'" + dr["PortalName"].ToString() + @"'+MAXOFFTOP+(parseInt(" + dr["PortalName"].ToString() + @".style.top)-10), ";
					}

					// The resize handle's limits come from the saved size: MAXOFFLEFT is Width
					// minus MaxOffLeft and MAXOFFTOP is the absolute value of Height minus
					// MaxOffTop. Width 300, MaxOffLeft 100, Height 150, MaxOffTop 200 give
					// MAXOFFLEFT+200 and MAXOFFTOP+50. Every entry ends with a comma that is
					// trimmed after the loop.
					dragMenu += @"'resizehandle_" + dr["PortalName"].ToString() + @"'+CURSOR_NW_RESIZE+MAXOFFLEFT+" + (Convert.ToInt16(dr["Width"]) - Convert.ToInt16(dr["MaxOffLeft"])) + @"+MAXOFFTOP+" + Math.Abs((Convert.ToInt16(dr["Height"]) - Convert.ToInt16(dr["MaxOffTop"]))) + @"+MAXOFFRIGHT+1000,";

					// The generated script moves each resize handle to the portal's bottom-right
					// corner (x + w - handle width - 2, y + h - handle height), attaches it as a
					// child so it moves with the portal, and shrinks the c<name> content div by 30
					// pixels.
					dragResize += "dd.elements.resizehandle_" + dr["PortalName"].ToString() + @".moveTo(dd.elements." + dr["PortalName"].ToString() + @".x+dd.elements." + dr["PortalName"].ToString() + @".w-dd.elements.resizehandle_" + dr["PortalName"].ToString() +  @".w-2, dd.elements." + dr["PortalName"].ToString() + @".y+dd.elements." + dr["PortalName"].ToString() + @".h-dd.elements.resizehandle_" + dr["PortalName"].ToString() + @".h-0);";


					dragResize += "dd.elements." + dr["PortalName"].ToString() + @".addChild(" + MyQuote + @"resizehandle_" + dr["PortalName"].ToString() + @"" + MyQuote + ");";
					//add a child relative to the window

					dragResize += @"c" + dr["PortalName"].ToString() + @".style.height=parseInt(" + dr["PortalName"].ToString() + @".style.height)-30;";

					// Each placed portal adds the start of an assignment chain; since
					// mainEventHandlers is appended after it, every placed portal's iframe
					// document receives the same ondblclick handler as the page.
					jsDoubleClick += @"window.document.frames['fr_" + dr["PortalName"].ToString() + @"'].document.ondblclick = ";
					DoubleClickSet = true;
				}
				else
				{
					// Portals not in the view are still rendered, at their initial size but at X
					// -600 and Y 10, and always with NO_DRAG; here the handle's MAXOFFTOP is
					// InitHeight minus MaxOffTop without Math.Abs, so it can be negative.
					dragResultant = BuildPortal(dr["PortalDesc"].ToString(),dr["PortalName"].ToString(),dr["IsAdmin"].ToString(),dr["Selected"].ToString(),dr["InitHeight"].ToString(), dr["InitWidth"].ToString(), "-600", "10", dr["Dialog"].ToString());

					dragMenu += @"'" + dr["PortalName"].ToString() + @"'+NO_DRAG+MAXOFFTOP+(parseInt(" + dr["PortalName"].ToString() + @".style.top)-10), ";
					dragMenu += @"'resizehandle_" + dr["PortalName"].ToString() + @"'+CURSOR_NW_RESIZE+MAXOFFLEFT+" + (Convert.ToInt16(dr["InitWidth"]) - Convert.ToInt16(dr["MaxOffLeft"])) + @"+MAXOFFTOP+" + (Convert.ToInt16(dr["InitHeight"])- Convert.ToInt16(dr["MaxOffTop"])) + @"+MAXOFFRIGHT+1000,";
					dragResize += "dd.elements.resizehandle_" + dr["PortalName"].ToString() + @".moveTo(dd.elements." + dr["PortalName"].ToString() + @".x+dd.elements." + dr["PortalName"].ToString() + @".w-dd.elements.resizehandle_" + dr["PortalName"].ToString() +  @".w-2, dd.elements." + dr["PortalName"].ToString() + @".y+dd.elements." + dr["PortalName"].ToString() + @".h-dd.elements.resizehandle_" + dr["PortalName"].ToString() + @".h-0);";
					dragResize += "dd.elements." + dr["PortalName"].ToString() + @".addChild(" + MyQuote + @"resizehandle_" + dr["PortalName"].ToString() + @"" + MyQuote + ");";
					dragResize += @"c" + dr["PortalName"].ToString() + @".style.height=parseInt(" + dr["PortalName"].ToString() + @".style.height)-30;";
				}
				// modContent receives the HTML for every portal, placed or not, in query order.
				modContent.Text += dragResultant;
			}
			
			if(dragMenu != "")
			{
				// Each portal adds two entries and the last ends with a comma, so dropping the
				// final character and appending ')' closes the call: '...+MAXOFFRIGHT+1000,'
				// becomes '...+MAXOFFRIGHT+1000)'.
				dragMenu = dragMenu.Substring(0,dragMenu.Length-1) + ")";
				if(dragMenu.EndsWith(","))dragMenu = dragMenu.Substring(0,dragMenu.Length-1) + ")";
				modInit.Text += dragMenu;
				modInit2.Text = dragResize;
				
			}
			else
			{
				dragMenu += ")";
				// With no portal rows at all both init literals are emptied, so no partial
				// SET_DHTML call is written.
				modInit.Text = "";
				modInit2.Text = "";
			}
			
			// The instructions table shows only for an admin who has no portal placed in this
			// view.
			if(DoubleClickSet)
			{
				tblInstructions.Visible=false;
			}
			else if(isAdmin)
			{
				tblInstructions.Visible=true;
			}
			else
			{
				tblInstructions.Visible=false;
			}
			dr.Close();
			
			// mainEventHandlers is one chained JavaScript assignment giving a single function to
			// the portal iframes' ondblclick and to the focus, click, drag, scroll and
			// context-menu events of this window and of parent.fr_top. While popup w is open the
			// function cancels the event and refocuses w; if touching w throws it calls
			// closeDialog. The string is inserted after window.open inside each opener function
			// below, so the handler uses that function's w.
			string mainEventHandlers = jsDoubleClick;
			mainEventHandlers += @"  window.onactivate = window.onfocus = window.document.onfocus = window.document.onactive = window.document.body.onclick = window.document.body.onmousedown = window.document.body.onresizestart = window.document.body.onbeforeactivate  = window.document.body.onfocusin = window.document.body.onactivate = window.document.body.onbeforeeditfocus = window.document.body.ondrag = window.document.body.ondragstart = window.document.body.onscroll= window.document.body.onfocus = window.document.body.onclick           = window.document.body.oncontextmenu     = window.document.body.ondblclick        = window.document.body.onselectstart     = ";
			mainEventHandlers += "parent.fr_top.window.onactivate \t             = parent.fr_top.window.onfocus                         = parent.fr_top.window.document.onfocus                = parent.fr_top.window.document.onactive               = parent.fr_top.window.document.onclick                = parent.fr_top.window.document.body.onclick           = parent.fr_top.window.document.body.onmousedown       = parent.fr_top.window.document.body.onresizestart     = parent.fr_top.window.document.body.onbeforeactivate  = parent.fr_top.window.document.body.onfocusin         = parent.fr_top.window.document.body.onactivate        = parent.fr_top.window.document.body.onbeforeeditfocus = parent.fr_top.window.document.body.ondrag            = parent.fr_top.window.document.body.ondragstart       = parent.fr_top.window.document.body.onscroll          = parent.fr_top.window.document.body.onfocus           = parent.fr_top.window.document.body.onclick           = parent.fr_top.window.document.body.oncontextmenu     = parent.fr_top.window.document.body.ondblclick        = parent.fr_top.window.document.body.onselectstart     = function(e){    try{if (!w.closed){         if (e && e.cancelable){e.preventDefault();e.stopPropagation();}else if (event){event.returnValue = false;event.cancelBubble=true;}w.focus();}}catch(e){closeDialog()} }";
			
			// winViewDlgOpen opens dlg<name>.aspx in a 300x200 window centred on the screen;
			// screen size is read only when document.all or document.layers exists, otherwise w
			// and h stay 0 and the offsets come out negative. On a 1024x768 screen it opens at
			// left 362, top 284. Key, Colors, vw and UserID go through ScriptUrlValue because they
			// sit in a single-quoted script string.
			jsOpenViewWin.Text =  "<script>" + "\tfunction winViewDlgOpen(theWin){" +
			"\topenDialog();" + 
			"\tvar w = 0, h = 0;" + 
			"\tif (document.all || document.layers) {" + 
			"\t\tw = screen.Width;" +
			"\t\th = screen.Height;" +
			"\t}" +
			"\tvar popW = 300, popH = 200;" +
			"\tvar leftPos = (w-popW)/2, topPos = (h-popH)/2;" + 
			"\t\t\tw = window.open('dlg'+theWin+'.aspx?Key=" + ScriptUrlValue(Request["Key"])+"&Colors=" + ScriptUrlValue(Request["Colors"])+"&vw="+ScriptUrlValue(viewid)+ "&UserID=" + ScriptUrlValue(Request["UserID"])+"','','scrollbars=auto,resizable=yes,status=no,width=300,height=200,,top=' + topPos + ',left=' + leftPos);" +
			mainEventHandlers+
			@"}</script>";
			
			// OpenDialogWin opens dlg<name>.aspx at the caller's W by H, centred the same way,
			// passing this page's view id plus the uid, id and fn arguments given by the calling
			// script.
			jsOpenViewWin.Text+="<script>" + 
			"function OpenDialogWin(theWin,W,H,uid,id,fn){" +
			"\topenDialog();" +
			"\tvar w = 0, h = 0;" +
			"\tif (document.all || document.layers) {" +
			"\t\t\tw = screen.Width;" +
			"h = screen.Height;}" +
			"\tvar popW = W, popH = H;" +
			"\tvar leftPos = (w-popW)/2, topPos = (h-popH)/2;" +
			"\tw = window.open('dlg' + theWin + '.aspx?vw="+ ScriptUrlValue(viewid) + "&userid='+uid+'&id='+id+'&fn='+fn,'','scrollbars=no,status=no,width=' + W +',height=' + H +',,top=' + topPos + ',left=' + leftPos);" +

			mainEventHandlers+
			"}</script>";
			
			// OpenAdminWin2 opens the lower-cased page name under /IntranetAdmin/ at W by H,
			// centred, passing this request's Key, Colors, vw and UserID.
			jsOpenViewWin.Text+="<script>" + 
			"function OpenAdminWin2(theWin,W,H,uid){" +
			"\t\tvar w = 0, h = 0;" +
			"\tif (document.all || document.layers) {" +
			"\t\t\tw = screen.Width;h = screen.Height;}"+
			"\tvar popW = W, popH = H;" +
			"\tvar leftPos = (w-popW)/2, topPos = (h-popH)/2;" +
			"\tw = window.open('/IntranetAdmin/' + theWin.toLowerCase() + '.aspx?Key=" + ScriptUrlValue(Request["Key"])+"&Colors=" + ScriptUrlValue(Request["Colors"])+"&vw="+ScriptUrlValue(viewid)+ "&UserID=" + ScriptUrlValue(Request["UserID"])+"','','scrollbars=no,resizable=yes,status=no,width=' + W +',height=' + H +',,top=' + topPos + ',left=' + leftPos);" +
			mainEventHandlers+
			"}</script>";

			// DivSetVisible shows a div and gives the DivShim element the div's offset size, its
			// position and a z-index one lower, so the shim sits directly behind it; hiding sets
			// display none on both. Both elements must exist in the page.
			jsDivSet.Text = "<SCRIPT language='javascript'>" +
				"function DivSetVisible(theDiv,state)" +
				"{" +
				"var DivRef = document.getElementById(theDiv);" +
				"var IfrRef = document.getElementById('DivShim');" +
				"if(state)" +
				"{" +
				"DivRef.style.display = '';" +
				"IfrRef.style.width = DivRef.offsetWidth;" +
				"IfrRef.style.height = DivRef.offsetHeight;" +
				"IfrRef.style.top = DivRef.style.top;" +
				"IfrRef.style.left = DivRef.style.left;" +
				"IfrRef.style.zIndex = DivRef.style.zIndex - 1;" +
				"IfrRef.style.display = '';" +
				"}" +
				"else" +
				"{\tDivRef.style.display = 'none';\t" +
				"\t\tIfrRef.style.display = 'none';" +
				"\t}\t" +
				"}\t</SCRIPT>" +
				"";
			// For non-admins mySQL still holds the portal query built above; the admin query
			// differs only by repeated columns, so both read the same rows in the same order, and
			// indexes 1 (PortalName) and 4 (GroupDesc) hold in both.
			if(isAdmin)
			{
				mySQL =( @"select Portals.PortalID, Portals.PortalName, admin_security.userid As 'IsAdmin',Portals.PortalDesc,GroupDesc,Portals.GroupID,MaxOffLeft,MaxOffTop,Dialog,User_portals.UserID, User_portals.UserID,portals.portalid,portaldesc,user_portals.userid,User_Portals.ViewID,InitHeight,InitWidth,      User_Portals.PortalID AS Selected, User_Portals.X, User_Portals.Y, User_Portals.Height, User_Portals.Width  from user_portals right join portals on user_portals.portalid = portals.portalid and  user_portals.viewid="+ v + " and user_portals.userid  ='"+SafeUserID+ "' inner join portal_group on portals.groupid = portal_group.groupid  left join admin_security on admin_security.userid = user_portals.userid AND user_portals.userid = '"+ SafeUserID +"' and admin_security.portalid = user_portals.portalid  ORDER BY Portals.GroupID,PortalDesc");
			}
	
			dr = DatabaseUtils.FillDataReader(mySQL);
			
			// The menu starts with display:none and is shown through DivSetVisible.
			modMenu.Text = "<DIV id=PortalsMenu style='z-index: 99999999999; left: 96px; " +
				"               display:none;width:140px; position: absolute;top:0px'>";
			modMenu.Text += @"<A style='CURSOR: hand' href=''><TABLE style='BORDER-RIGHT: #aaaaaa 1px solid;BORDER-LEFT: #aaaaaa 1px solid; BORDER-BOTTOM: #aaaaaa 1px solid;  filter:progid:DXImageTransform.Microsoft.Shadow(color=#000000,direction=145,Strength=2)' cellSpacing=0 cellPadding=3 width=200 bgColor=#efefde border=0>";

			string GroupHeader = "";

			while(dr.Read())
			{
				// dr[4] is GroupDesc; as rows come ordered by GroupID, a header row is written
				// each time the description differs from the previous row, so groups A, A, B give
				// headers before the first and third rows.
				if(dr[4].ToString() != GroupHeader)
				{
					GroupHeader = dr[4].ToString();
					modMenu.Text +="<TR><TD align=left width='100%' height=0 colspan=2  bgcolor=#efefde style='BORDER-TOP:1px solid silver;BORDER-BOTTOM:1px outset'><font face=verdana size=1><b>" + dr["GroupDesc"].ToString() + "</TD></TR>";
				}

				modMenu.Text +="<TR height=10>";
				modMenu.Text +="<TD align=left width='10' valign='middle' style='BORDER-BOTTOM: #efefde 1px solid' width=1 bgcolor=#efefde>";
				modMenu.Text +="<A href='' onclick='return false'>";
				// The image id is img plus the portal name (dr[1]); clicking loads the portal's
				// fr_ iframe with <name>.aspx and calls showhide. UserID is URL-encoded,
				// script-escaped and then attribute-encoded because it sits in a URL inside a
				// script string inside a double-quoted attribute.
				modMenu.Text += "<img id=img"+ dr[1].ToString() + @" align='top' onclick="+ MyQuote +@"frames['fr_"+ dr["PortalName"].ToString() + @"'].location.href='"+dr["PortalName"].ToString()+ ".aspx?userid=" + HttpUtility.HtmlAttributeEncode(ScriptUrlValue(UserID)) + @"';showhide(this,'"+dr[1].ToString() +@"')" + MyQuote +@" border='0' alt='' ";
				// A checked box marks portals placed in the current view, the same Selected rule
				// BuildPortal uses.
				if (dr["Selected"].ToString() == "")
					modMenu.Text += "src='graphics/unchecked1.gif'>";
				else
					modMenu.Text += "src='graphics/checked1.gif'>";
				modMenu.Text +="</A></TD>";

				modMenu.Text +="<TD width=90%  valign='top'  ";
				modMenu.Text += " onmouseover=" + MyQuote + @"DivSetVisible('PortalsMenu',true);this.bgColor='#c1d2ee'" + MyQuote + @"";
				modMenu.Text += " onmouseout=" + MyQuote + @"this.bgColor='white'" + MyQuote + @" ";

				// The label cell repeats the image's action, passing the img element, found by its
				// id, as showhide's first argument.
				modMenu.Text += " onclick=" + MyQuote + @"frames['fr_"+ dr["PortalName"].ToString() + "'].location.href='"+ dr["PortalName"].ToString()+ ".aspx?userid=" + HttpUtility.HtmlAttributeEncode(ScriptUrlValue(UserID)) + "';showhide(img" + dr[1].ToString() + ",'" + dr[1].ToString() + "')" + MyQuote + "";
				modMenu.Text +=" style='BORDER-BOTTOM: #efefde 1px solid' width=1 bgcolor=white>";
				modMenu.Text += "<font class=F1 style='color:navy'>" + dr["PortalDesc"].ToString()+ "</TD>";
				modMenu.Text +="</TR>";
			}

            modMenu.Text += @"<TR><TD colspan='2' align='middle' onmouseover=" + MyQuote + 
            				@"DivSetVisible('PortalsMenu',true);this.bgColor='#c1d2ee';" + MyQuote + 
            				@" onmouseout=" + MyQuote + @"this.bgColor='white'" + MyQuote +
            				@" bgColor='white'>" + 
            				@"<a href='' class=TabTextOn onclick=" + MyQuote + 
            				@"closePortalsMenu();DivSetVisible('PortalsMenu',false);return false" + 
            				MyQuote + ">Close Menu</a></TD></TR>";
			
			modMenu.Text += "</TABLE></A></DIV>";
			dr.Close();
			
			// When an fn parameter is present, the top frame is reloaded with this request's key,
			// colors, user id and view through a script written straight to the response.
			if(Request["fn"] != null)
			{
				Response.Write("<script>parent.fr_top.location='intranet_top.aspx?key="+ ScriptUrlValue(Request["Key"])+"&Colors=" + ScriptUrlValue(Request["Colors"])+"&userid=" + ScriptUrlValue(UserID)+"&vw=" + ScriptUrlValue(Request["vw"]) +"'</script>");
			}
		}
		/// <summary>
		/// Returns the HTML for one portal window: an absolutely positioned div named modName at
		/// X,Y, W wide and H minus 2 high, a header row with the title and an optional Admin, Edit
		/// or Add link, an fr_&lt;modName&gt; iframe inside a c&lt;modName&gt; div, and a hidden
		/// resizehandle_&lt;modName&gt; image. H must parse as an Int16.
		/// </summary>
		public string BuildPortal(string modDesc, string modName, string IsAdmin, string IsSelected, string H, string W, string X, string Y, string DialogType)
		{
			string showmsg = "";
			string showsrc = "";
			
			// An empty IsSelected means the portal is not in the view: its iframe loads blank.html
			// and the drag-and-drop hint stays visible; otherwise the hint is hidden and the
			// iframe loads <modName>.aspx.
			if(IsSelected == "")
			{
				showmsg = "";
				showsrc = "blank.html";
			}
			else
			{
				showmsg = "hidden";
				showsrc = modName + ".aspx";
			}
			string displayResult = "";
			
			// Guests see portals whose description starts with 'My' at 50% opacity; Substring(0,2)
			// throws for a description shorter than two characters. An H of '200' gives
			// HEIGHT:198px.
			if(Request["UserID"].StartsWith("guest"))
				if( modDesc.Substring(0,2)=="My")
				{displayResult = "<DIV id=" + modName + " style='filter:alpha(style=0, opacity=50);z-index:33;visibility:`VISIBLE;WIDTH: " + W + "px; POSITION: absolute;TOP:" + Y + "px;LEFT:" + X + "px;HEIGHT:" + (Convert.ToInt16(H)-2) + "px'>";}
				else
				{displayResult = "<DIV id=" + modName + " style='z-index:33;visibility:`VISIBLE;WIDTH: " + W + "px; POSITION: absolute;TOP:" + Y + "px;LEFT:" + X + "px;HEIGHT:" + (Convert.ToInt16(H)-2) + "px'>";}
			else
			{displayResult = "<DIV id=" + modName + " style='z-index:33;visibility:`VISIBLE;WIDTH: " + W + "px; POSITION: absolute;TOP:" + Y + "px;LEFT:" + X + "px;HEIGHT:" + (Convert.ToInt16(H)-2) + "px'>";}
			
			// Replace removes every 'mod' in the name, so modNews gives the ids MsgNews and
			// Header_News.
			displayResult +=	"<table  width=99% id=Msg" + modName.Replace("mod","") + " style='visibility:" + showmsg + ";position:absolute;top:19px;left:1px'  align=center bgcolor=#fbf5d0 width=100%>"+
			"\t<tr>"+
			"\t<td><font face=verdana size=2><b>Drag and Drop anywhere on your screen.</td>"+
			"\t</tr></table>"+
			"<table border=0 cellpadding=0 cellspacing=0 width=100% height=100% bgcolor='#e7e7e7'>  <tr height=17  ID=Header_" + modName.Replace("mod","") + " bgColor=''>  <td width=17 nowrap><img src='graphics/topLeftCornerContent.gif' width=17  border='0' alt=''></td>  <td nowrap width=100% align=center valign=middle>  <font color=white style='font-family:arial;font-size:11px'><b>" + modDesc + @"</td>";
			bool isAdmin;
			// Any non-empty IsAdmin value, meaning admin_security matched, counts as admin.
			if(IsAdmin == "")
				isAdmin = false;
			else
				isAdmin = true;

			// The right-hand header cells are chosen in order: Admin link, then DialogType 'none',
			// then the exact id 'guest', then other ids starting with 'guest', then DialogType
			// 'add' or 'edit'. The first match wins, so a 'guest2' user gets Edit even when
			// DialogType is 'add'; any other DialogType appends nothing here.
			if(isAdmin)
			{
				// &quot; supplies the script string quotes inside the single-quoted onclick
				// attribute, and AttributeScriptValue escapes the user id for that script string
				// and then for the attribute.
				displayResult +="  <td valign=middle nowrap><A href=''" + 
					"\t  onclick='OpenAdminWin2(&quot;" + modName.Replace("mod","") + @"&quot;,650,450,&quot;" + AttributeScriptValue(Request["UserID"]) + @"&quot;);return false'><img align=absbottom src='graphics/editpen.gif' alt='' border='0'><font color=white style='font-family:Tahoma;font-size:10px'>&nbsp;Admin</a></td>" +
					"  <td width=17  ><img src='graphics/topRightCornerContent.gif' border='0' width=17 alt=''></td>  " +
					" </tr>";
			}
			else if(DialogType=="none")
				displayResult +="  <td valign=middle>\t\t</td>  <td width=17 nowrap ><img src='graphics/topRightCornerContent.gif' border='0' width=17 alt=''></td>   </tr>";
			else if(Request["UserID"]=="guest")
				displayResult +="  <td valign=middle>\t\t</td>  <td width=17  ><img src='graphics/topRightCornerContent.gif' border='0' width=17 alt=''></td>   </tr>";
			else if( Request["UserID"].StartsWith("guest"))
			{
				displayResult +="  <td valign=middle nowrap><A href=''" +
					"\t  onclick='OpenDialogWin(&quot;" + modName.Replace("mod", "") + @"&quot;,550,450,&quot;" + AttributeScriptValue(Request["UserID"]) + @"&quot;);return false'><img align=absbottom src='graphics/edit_wrench4.gif' alt='' width='16' height='16' border='0'><font color=white style='font-family:Tahoma;font-size:10px'>&nbsp;Edit</a></td>" +
					"  <td width=17  ><img src='graphics/topRightCornerContent.gif' border='0' width=17 alt=''></td>  " +
					" </tr>";
			}
			else if(DialogType=="add")
				displayResult +="  <td valign=middle nowrap><A href=''" +
					"\t  onclick='OpenDialogWin(&quot;" + modName.Replace("mod","") + @"&quot;,550,450,&quot;" + AttributeScriptValue(Request["UserID"]) + @"&quot;);return false'><img align=absbottom src='graphics/edit_wrench4.gif' alt='' width='16' height='16' border='0'><font color=white style='font-family:Tahoma;font-size:10px'>&nbsp;Add</a></td>" +
					"  <td width=17  ><img src='graphics/topRightCornerContent.gif' border='0' width=17 alt=''></td>  " +
					" </tr>";
			else if(DialogType=="edit")
				displayResult +="  <td valign=middle nowrap><A href=''" +
					"\t  onclick='OpenDialogWin(&quot;" + modName.Replace("mod","") + @"&quot;,550,450,&quot;" + AttributeScriptValue(Request["UserID"]) + @"&quot;);return false'><img align=absbottom src='graphics/edit_wrench4.gif' alt='' width='16' height='16' border='0'><font color=white style='font-family:Tahoma;font-size:10px'>&nbsp;Edit</a></td>" +
					"  <td width=17  ><img src='graphics/topRightCornerContent.gif' border='0' width=17 alt=''></td>  " +
					" </tr>";

			// The iframe query passes the request's own vw and UserID, URL-encoded and then
			// attribute-encoded; vw is taken from the request rather than from Page_Load's chosen
			// view, so it is empty when no vw parameter was sent.
			displayResult +=  "<tr height=100%>   <td colspan=4 valign=top style='BORDER-Left:1px inset;BORDER-RIGHT:outset 1px' >\t\t<table width=100% cellspacing=0 cellpadding=0 border=0 bgcolor=#e1e1e1 >   <tr height=20>\t  <td colspan=4 height=20 width=100%   ><div id=c" + modName + " style='height:100%;OVERFLOW: auto;'>"+
			"<IFRAME " +
			@"             name=fr_" + modName +
			@"            src ='" + showsrc + @"?vw="+HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(Request["vw"]))+@"&userid=" + HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(Request["UserID"]))+@"' frameBorder=0 "+
			"            width='100%'  height=100% scrolling='no'       >"+
			"</IFRAME>   </div>  </td>  </tr>  "+
			"</table>" +
			"</td>" +
			"</tr>" +
			" <tr> "+
			" <td valign=bottom style='BORDER-LEFT:0px inset'  width=17 ><img src='graphics/lowLeftGrey4.gif'  width=17 border='0' alt=''></td> "+
			" <td bgcolor=#e1e1e1 colspan=2 valign=bottom style='BORDER-BOTTOM:1px solid black'><font style='font-size:1px'>&nbsp;</td> "+
			" <td valign=bottom    width=17><img src='graphics/lowRightGrey4.gif'  width=17 border='0' alt=''></td>" +
			" </tr>"+
			"</table>  "+
			"</div> ";

			// For guests the handle gets display:none unless the LogonClick cookie is 'Y',
			// matching the NO_DRAG rule in Page_Load; everyone else gets the handle with
			// visibility hidden.
			if( Request["UserID"].StartsWith("guest"))
{
				/* ALLOW GUESTS TO MOVE AND RESIZE */
				string LogonClickCookie = "N";
				HttpCookie objCookie = Request.Cookies["LogonClick"]; 

				   try
				   {
					 LogonClickCookie = objCookie.Value; 
				   }
				   catch(Exception)
				   {} 

		
				if(LogonClickCookie=="Y")
				{
					displayResult +="<IMG align=absbottom style='display:;z-index:100001;VISIBILITY: hidden' alt=''  width='17' height='14' src='graphics/arrows2.gif'name=resizehandle_" + modName + ">";	
				}
				else
				{
					displayResult +="<IMG align=absbottom style='display:none;z-index:100001;VISIBILITY: hidden' alt=''  width='17' height='14' src='graphics/arrows2.gif'name=resizehandle_" + modName + ">";			
				}
			/* ALLOW GUESTS TO MOVE AND RESIZE */
}
			else
				displayResult +="<IMG align=absbottom style='z-index:100001;VISIBILITY: hidden' alt=''  width='17' height='14' src='graphics/arrows2.gif'name=resizehandle_" + modName + ">";
			
			return displayResult;
		}

		/// <summary>
		/// URL-encodes first and then escapes for a JavaScript string literal, for values placed in
		/// a query string inside generated script.
		/// </summary>
		private static string ScriptUrlValue(string value)
		{
			return HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value));
		}

		/// <summary>
		/// Escapes for a JavaScript string first and then for an HTML attribute, for values inside
		/// script that is itself held in an attribute.
		/// </summary>
		private static string AttributeScriptValue(string value)
		{
			return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(value));
		}

		/// <summary>
		/// Looks up a label by month and day; the 13 by 32 array lets Month 1 to 12 and Day 1 to 31
		/// index it directly, leaving index 0 unused. Entries ignore the year, so any 1 January
		/// gets 'Birthday'; days without an entry are left as rendered.
		/// </summary>
		public void Calendar1_DayRender(object sender, DayRenderEventArgs e){
			
			// If this day is in display month, add a PositionLiteral and add
			// day display strings to it.
			string[,] dayArray = new string[13,32];
			
			dayArray[1,1] = "Birthday";
			dayArray[6,15] = "Company Picnic at Alameda State Park";
			
			string displayString;			
			
			System.DateTime displayDate = (System.DateTime)e.Day.Date;
			
			displayString = dayArray[displayDate.Month,displayDate.Day];
			if (displayString!=null)
			{
				Label LabelToDisplay = new Label();
				// The leading <br> puts the text below the day number in the cell.
				LabelToDisplay.Text = " <br>" + displayString;
				LabelToDisplay.ForeColor = System.Drawing.Color.Black;
				e.Cell.Controls.Add(LabelToDisplay);
			}
		}
		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches Page_Load to the Load event before base.OnInit runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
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
