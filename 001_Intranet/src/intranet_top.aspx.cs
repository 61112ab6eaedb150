/*
 * Builds the top frame of the intranet for one user. It first checks that the Key query value
 * decrypts to the UserID query value, and it stops with "Invalid Request!" if it does not. It then
 * records the logon in the activity table and, for fn=deleteTab, removes a tab. Finally it fills
 * labels, styles and literal HTML from the user_info, admin_security, intranet, intranet_tabs and
 * user_views tables. The Key, UserID and Colors values are URL-encoded into every generated link
 * and form action, so the next page receives the same three values.
 */
using System;
using System.Net.Sockets;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using MySql.Data.MySqlClient;

using ChartDirector;
namespace Intranet{
	public class intranet_top:System.Web.UI.Page {
		protected System.Web.UI.WebControls.Label lblUserName;
		protected System.Web.UI.WebControls.Label CompanyTag;
		protected System.Web.UI.WebControls.Literal Tabs;
		protected System.Web.UI.WebControls.Literal MyViews;
		protected System.Web.UI.WebControls.Literal litUserID;
		protected System.Web.UI.WebControls.Literal litUIDColor;
		protected System.Web.UI.WebControls.Literal litSetTime;
		protected System.Web.UI.WebControls.Literal imgLogo;
		protected System.Web.UI.WebControls.Label CompanyName;
		protected System.Web.UI.WebControls.Label CompanyNameShdw;
		protected System.Web.UI.HtmlControls.HtmlTable HeaderTable;
		protected System.Web.UI.WebControls.Literal LogoAlign;
		protected System.Web.UI.WebControls.Literal LogoAlignPos;
		protected System.Web.UI.WebControls.Literal FName;
		protected System.Web.UI.HtmlControls.HtmlGenericControl litTabSecurity;
		protected System.Web.UI.HtmlControls.HtmlImage imgIM;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divAdminFunctions;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divAddTab;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divAddTabUser;
		protected System.Web.UI.HtmlControls.HtmlTableRow tabedit;
		protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl info;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdEditViews;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdPortalsMenu;
		protected System.Web.UI.WebControls.Label lblMyViews;
		protected System.Web.UI.HtmlControls.HtmlTableCell Tab_MyViews;
		protected System.Web.UI.HtmlControls.HtmlTable tblViewsRow;
		protected System.Web.UI.HtmlControls.HtmlTable tblAdmin2;
		protected System.Web.UI.HtmlControls.HtmlGenericControl helpopen;
		protected System.Web.UI.HtmlControls.HtmlGenericControl hdnFr;
		protected System.Web.UI.HtmlControls.HtmlGenericControl helpclose;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divSetColor;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnSetTab;
		/// <summary>
		/// These seven settings are passed unchanged, in this order, to Decrypt for the Key query
		/// value. They must agree with whatever produced Key, or no Key will ever match UserID.
		/// </summary>
		string passPhrase="PASSPHRASE_PLACEHOLDER";
		string saltValue="SALT_PLACEHOLDER";       
		string hashAlgorithm="SHA1"; 
		
		int passwordIterations=2;       
		string initVector="IV_PLACEHOLDER16"; 
		
		int keySize=256;

		/// <summary>
		/// Null passes through unchanged. Every value built into this page's SQL this way sits
		/// inside single quotes, so MySqlHelper.EscapeString's quote and backslash escaping keeps
		/// it inside the literal.
		/// </summary>
		private static string SqlEscape(string value)
		{
			if(value==null) return value;
			return MySqlHelper.EscapeString(value);
		}

		/// <summary>
		/// Values built with this go into single-quoted JavaScript strings inside onclick
		/// attributes. Any apostrophe still present after UrlEncode is turned into %27 so it cannot
		/// end the string.
		/// </summary>
		private static string UrlArg(string value)
		{
			if(value==null) return value;
			return HttpUtility.UrlEncode(value).Replace("'","%27");
		}

		private void Page_Load(object sender, System.EventArgs e) {
			// Put user code to initialize the page here
			clsDatabaseStuff o1=new clsDatabaseStuff();
			string o2="";
			try{
				// Query-string decoding turns '+' into a space, so spaces are turned back into '+'
				// to restore the encrypted text before decrypting.
				o2=o1.Decrypt(Request["Key"].Replace(" ","+"),passPhrase,saltValue,hashAlgorithm,passwordIterations,initVector,keySize);
			}
			catch(Exception e1)
			{
				// A missing Key makes the Replace call throw, and Decrypt errors also end up here.
				// Response.End stops the page, so nothing below runs.
				Response.Write("Invalid Request!");
				Response.End();
			}

			// The value Decrypt returns must equal UserID exactly. Otherwise the request is
			// refused, so a UserID cannot be used without its matching Key.
			if(o2!=Request["UserID"])
			{
				Response.Write("Invalid Request!");
				Response.End();
			}

			string dateColor="";
			string dfltColor="";
			string AdmLevel="";
			string GroupID="";
			string query="";
			string ql="\"";
            query="select usercolor,GroupID from user_info where userid='" + SqlEscape(Request["UserID"]) + "'";
			MySqlDataReader dbread=o1.FillDataReader(query);
			dbread.Read();
			GroupID=dbread["GroupID"].ToString();
			string[] cl;
			// With no stored colour, Colors is read as "default~user", for example "336699~CC0000"
			// gives dfltColor 336699 and dateColor CC0000. With a stored colour, dfltColor stays
			// empty.
			if(dbread["usercolor"].ToString()=="") 
			{
				cl=Request["Colors"].ToString().Split('~');
				dfltColor=cl[0];
				dateColor=cl[1];
			}
			else
				dateColor=dbread["usercolor"].ToString();
			dbread.Close();
			// The colour picker is hidden for any UserID beginning with "guest".
			if(Request["UserID"].StartsWith("guest")) divSetColor.Attributes.Add("style","display:none");
			else divSetColor.Attributes.Add("style","display:");

			// Deleting and then inserting leaves one row with the current time for this logon
			// name. The license check in login.aspx.cs counts these rows. Errors in either step
			// are ignored, so page rendering does not depend on them.
			try
			{
				query="delete from activity where userid = '" + SqlEscape(Request.ServerVariables["LOGON_USER"]) + "'";
				o1.ExecuteSQL(query);
			}
			catch(Exception e1){}
			try
			{
				query="insert into activity(userid,accessdate) values('" + SqlEscape(Request.ServerVariables["LOGON_USER"]) + "',now())";
				o1.ExecuteSQL(query);
			}
			catch(Exception e1){}

			// The My Views tab passes Key, UserID and Colors on unchanged so content_myviews.aspx
			// can repeat the same checks.
			Tab_MyViews.Attributes.Add("onclick","setTab('Tab_MyViews','content_myviews.aspx?Key=" + UrlArg(Request["Key"]) + "&UserID=" + UrlArg(Request["UserID"]) + "&Colors=" + UrlArg(Request["Colors"]) + "'); views.style.visibility='';return false");
            
			// Deleting a tab requires an admin_security row with PortalID 0 for this user, the
			// same rule that shows the tab-edit controls further down.
			if(Request["fn"]!=null && Request["fn"]=="deleteTab") {
				dbread=o1.FillDataReader("SELECT UserID FROM admin_security WHERE UserID = '" + SqlEscape(Request["UserID"]) + "' AND PortalID = 0");
				bool canEditTabs=dbread.Read();
				dbread.Close();
				if(!canEditTabs)
				{
					Response.Write("Invalid Request!");
					Response.End();
				}
				tblViewsRow.Style.Add("display","none");
				// The main frame is pointed at the confirmation message before the deletes run.
				// That script is already in the response even if a later step throws.
				Response.Write("<script>try{parent.fr_main.document.location='/IntranetAdmin/message.aspx?status=y&msg=Tab has been deleted!'} catch(e){}</script>");
				// TabID arrives as the element id built below, "Tab_" plus TabName, so removing
				// the prefix gives back the TabName.
				query="SELECT TabID FROM intranet_tabs WHERE TabName = '" + SqlEscape(Request["TabID"].Replace("Tab_","")) + "'";
				dbread=o1.FillDataReader(query);
				dbread.Read();
				string tabno=dbread["TabID"].ToString();
				dbread.Close();
				query="DELETE FROM intranet_tabs WHERE TabName = '" + SqlEscape(Request["TabID"].ToString().Replace("Tab_","")) + "'";
				o1.ExecuteSQL(query);
				// A tab's access marker is a second row whose TabID is the tab's id times 1000.
				// For example, deleting tab 7 also deletes TabID 7000.
				query="delete from intranet_tabs where tabid = " + (Convert.ToInt32(tabno) * 1000);
				o1.ExecuteSQL(query);
				// Reports tied to the tab are stored with ReportType "c~" plus the tab id, for
				// example "c~7".
				query="delete from data_reports where ReportType = 'c~" + tabno + "'";
				o1.ExecuteSQL(query);
			}
			
			
			string uid=Request["UserID"];
			

			dbread=o1.FillDataReader("SELECT FName,Admin FROM User_Info WHERE UserID = '" + SqlEscape(uid) + "'");
			dbread.Read();
			lblUserName.Text=dbread["Fname"].ToString();
			AdmLevel=dbread["Admin"].ToString();
			// Admin "Y" shows every admin control. Any other value hides them.
			if(AdmLevel=="Y")
			{
				
				divAdminFunctions.Style.Add("display","");
				info.Style.Add("display","");
				tdEditViews.Style.Add("display","");
				tdPortalsMenu.Style.Add("display","");
				lblMyViews.Visible=true;
				litTabSecurity.Style.Add("display","");
			}
			else
			{
				divAdminFunctions.Style.Add("display","none");
				info.Style.Add("display","none");
				tdEditViews.Style.Add("display","none");
				tdPortalsMenu.Style.Add("display","none");
				lblMyViews.Visible=false;
				litTabSecurity.Style.Add("display","none");
			}
			dbread.Close();
			FName.Text=lblUserName.Text;
			// Tab editing depends only on an admin_security row with PortalID 0. The id "admin"
			// gets the divAddTab control, and other qualifying users get divAddTabUser.
			dbread=o1.FillDataReader("SELECT UserID FROM admin_security WHERE UserID = '" + SqlEscape(uid) + "' AND PortalID = 0");
			if (dbread.Read()) 
			{
				tabedit.Style.Add("visibility","");
				if(Request["UserID"]=="admin")
				{
					divAddTab.Style.Add("display","");
					divAddTabUser.Style.Add("display","none");
				}
				else
				{
					divAddTab.Style.Add("display","none");
					divAddTabUser.Style.Add("display","");
				}
			}
			else 
			{
				tabedit.Style.Add("visibility","hidden");
				divAddTab.Style.Add("display","none");
				divAddTabUser.Style.Add("display","none");
			}
			dbread.Close();

			// The header colour is set only for the "admin" id. The user's own colour wins, and
			// the default from Colors is used when none is stored.
			if(Request["UserID"]=="admin") 
			{
				if(dateColor == "")HeaderTable.BgColor = "#" + dfltColor;
					else HeaderTable.BgColor = "#" + dateColor;
			}

			// Only the first row of the intranet table is read. It holds the site-wide branding
			// and settings used below.
			dbread=o1.FillDataReader("SELECT LKey,TagLine,CompanyName,LogoWidth,LogoHeight,IM,DefaultColor,AdminHelpBox FROM intranet");
			dbread.Read();
			string lkey=dbread["LKey"].ToString();
			if(dbread["TagLine"].ToString().Length < 1)
			{
				CompanyTag.Text="<font style='font-size:13px'>&nbsp;</font>";
				LogoAlign.Text="top";
			}
			else
			{
				CompanyTag.Text=dbread["TagLine"].ToString();
				LogoAlign.Text="center";
			}
			string IM=dbread["IM"].ToString();
			if(IM=="Y") imgIM.Visible=true;
			else imgIM.Visible=false;
			if(Request["UserID"].StartsWith("guest")) imgIM.Visible=false;
			string CompName=dbread["CompanyName"].ToString();
			// LKey "2" marks the installation as a trial, which adds " (Trial)" to both
			// company-name labels.
			if(lkey=="2")
			{
				CompanyName.Text=CompName + " (Trial)";
				CompanyNameShdw.Text=CompName + " (Trial)";
			}
			else
			{
				CompanyName.Text=CompName;
				CompanyNameShdw.Text=CompName;
			}
			
			// Without an uploaded logo.gif, a built-in graphic is shown. With one, its stored
			// width and height are applied, and admins and other users get different vertical
			// offsets.
			if(!System.IO.File.Exists(Server.MapPath("/Intranet/Logo/logo.gif")))
			{
				imgLogo.Text="<img src=graphics/logo-right2.gif>";
				LogoAlignPos.Text="position:relative;top:+5px";
			}
			else
			{
				if(AdmLevel=="Y")
				{
					imgLogo.Text="<span  style='position:relative;top:0px'><table cellpadding=0 cellspacing=0><tr><td style='border-top:0x inset;border-bottom:0px outset;border-left:0px outset;border-right:0px inset;'>" 
						+"\t<img border=0 src='/Intranet/Logo/logo.gif' Width='" + dbread["LogoWidth"].ToString() + "' Height='" + dbread["LogoHeight"].ToString() + "'>" 
						+"</tr></table></span>";
					LogoAlignPos.Text="position:relative;top:+2px";

				}
				else
				{
					imgLogo.Text="<span  style='position:relative;top:-10px'><table cellpadding=0 cellspacing=0><tr><td style='border-top:0px inset;border-bottom:0px outset;border-left:0px outset;border-right:0px inset;'>" 
						+"\t<img border=0 src='/Intranet/Logo/logo.gif' Width='" + dbread["LogoWidth"].ToString() + "' Height='" + dbread["LogoHeight"].ToString() + "'>" 
						+"</tr></table></span>";
					LogoAlignPos.Text="position:relative;top:+10px";
				}
						
			}
			// Only a lowercase "y" shows the admin help box. Otherwise the box is hidden and the
			// "open help" control is shown in place of "close help".
			if(dbread["AdminHelpBox"].ToString() == "y")
				tblAdmin2.Style.Add("visibility","");
			else
			{
				tblAdmin2.Style.Add("visibility","hidden");
				helpopen.Style.Add("display","");
				helpclose.Style.Add("display","none");
			}
			dbread.Close();

			string temp="";
			query="SELECT TabID,TabName,TabDesc,Page FROM intranet_tabs where TabDesc !='Secure'";
			dbread=o1.FillDataReader(query);
			string tabDest="";
			bool metricSecurity=false;
			bool gotAccess=false;
			// gotAccess and metricSecurity are reset for each row so one tab's result cannot carry
			// over to the next. Admins skip the checks and see every tab the query returns.
			while(dbread.Read())
			{
				if(AdmLevel=="Y") gotAccess=true;
				else
				{
					gotAccess=false;
					metricSecurity=false;
					string mtrc=dbread["TabID"].ToString();
					// For example, tab 3 counts as restricted when a row with TabID 3000 exists.
					// The user then needs a user_metrics_access row with metricid 3 and userid
					// "~t~" plus their UserID.
					query="select TabDesc,Page from intranet_tabs where TabID = " + (Convert.ToInt32(mtrc) * 1000);
					MySqlDataReader dbread2=o1.FillDataReader(query);
					if(dbread2.Read()) metricSecurity=true;
					dbread2.Close();
					if(metricSecurity)
					{
						query="select userid from user_metrics_access where metricid=" + mtrc + " And userid = '~t~" + SqlEscape(Request["UserID"]) + "'";
						dbread2=o1.FillDataReader(query);
						if(dbread2.Read()) gotAccess=true;
						dbread2.Close();
					}
					else
						gotAccess=true;
				}
				if(gotAccess)
				{
					tabDest=dbread["Page"].ToString();
					try
					{
						if(tabDest=="") tabDest="pagenotfound.html";
						else if(tabDest.StartsWith("http://")) tabDest=tabDest;
						else if(!System.IO.File.Exists(Server.MapPath(tabDest.Split('?')[0]))) tabDest="pagenotfound.html";
					}
					catch(Exception e1) {}
					// Each visible tab adds a clickable cell with id "Tab_" plus TabName, which
					// the deleteTab branch relies on, followed by a right-edge image cell.
					temp=temp + "<TD onmouseover=" + ql + "infobox.innerHTML='<b>" + dbread["TabDesc"] + " Tab:</b> Click to view tab content, you can edit or remove tab after clicking tab.<br><br><br><br>'" + ql + " onmouseout=" + ql + "infobox.innerHTML=adminMsg()" + ql + " style='border-bottom:1px solid black' id='Tab_" + dbread["TabName"] + "' align=center nowrap onclick=" + ql + "setTab('Tab_" + dbread["TabName"].ToString() + "','" + tabDest + "');return false" + ql + " > &nbsp;&nbsp; <IMG height='16' alt='' src='graphics/new_view.gif' width='21' border='0'><A class='TabText' href=''>&nbsp;" + dbread["TabDesc"].ToString() + "</A>&nbsp;";
					temp=temp + "<TD style='border-bottom:1px solid black' id='Tab2_" + dbread["TabDesc"] + "' ><IMG height='27' alt='' src='graphics/tab_right.gif' width='10' border='0'></TD>";
				}
			}
			dbread.Close();
			// With no visible tabs, a zero-width cell keeps the row from being empty.
			if(temp=="") temp="<td width=0></td>";
			// The tab cells are appended after whatever markup Tabs already holds.
			Tabs.Text=Tabs.Text + temp;
			if(Request["settabs"]=="off") tblViewsRow.Style.Add("display","none");
			// Admins list the views owned by "admin". Only the exact id "guest" gets every view
			// not prefixed "~s~". Other users get those views plus views granted to "~v~" plus
			// their UserID in user_charts_access.
			if(AdmLevel=="Y") query="SELECT ViewID,ViewDesc FROM user_views WHERE UserID = 'admin' ORDER BY ViewID";
			else
				if(Request["UserID"]=="guest")
					query="select * from user_views where viewdesc not like '~s~%' ";
				else
				query="select viewid,viewdesc " + 
					" from user_views where viewdesc not like '~s~%' " +
					"  union " +
					"select user_views.viewid,viewdesc from user_charts_access,user_views " +
					" where user_charts_access.chartid=user_views.viewid " +
					" and user_charts_access.userid = concat('~v~','" + SqlEscape(Request["UserID"]) + "') "
					+ " ORDER BY ViewID";



				
			dbread=o1.FillDataReader(query);
			string viewsList="";
			while(dbread.Read()) 
			{
				// Without vw, every link uses the "off" icon. With vw, the view whose id matches
				// vw gets view_on2.gif. Each link submits the main frame's form with vw set to
				// that view.
				if(Request["vw"]==null)
				{
					// The "~s~" prefix is stripped from labels, so a granted restricted view shows
					// under its plain name.
					viewsList=viewsList + "&nbsp;<a style='text-decoration:none' id=v_" + dbread["ViewID"] + " href='' class='ViewsText' onclick=" + ql + "setView('" + dbread["ViewID"] + "');parent.fr_main.document.frm.vw1.value='" + dbread["ViewID"] + "';parent.fr_main.document.frm.action='content_myviews.aspx?key=" + UrlArg(Request["Key"]) + "&userid=" + UrlArg(Request["UserID"]) + "&colors=" + UrlArg(Request["Colors"]) + "&vw=" + dbread["ViewID"] + "';" +
						"        \t\t  parent.fr_main.document.frm.submit();return false " + ql + "><img align='middle' src='graphics/view_off2b.gif'  border='0'>&nbsp;" + dbread["ViewDesc"].ToString().Replace("~s~","") + "&nbsp;&nbsp;</a>";
					viewsList=viewsList + "<font color=silver size=1>|</font>";
				}else
				
					if(Convert.ToInt16(Request["vw"]) == Convert.ToInt16(dbread["ViewID"]))
					{
						viewsList=viewsList + "&nbsp;<a style='text-decoration:none' id=v_" + dbread["ViewID"] + " href='' class='ViewsText' onclick=" + ql + "setView('" + dbread["ViewID"] + "');parent.fr_main.document.frm.vw1.value='" + dbread["ViewID"] + "';parent.fr_main.document.frm.action='content_myviews.aspx?key=" + UrlArg(Request["Key"]) + "&userid=" + UrlArg(Request["UserID"]) + "&colors=" + UrlArg(Request["Colors"]) + "&vw=" + dbread["ViewID"] + "';" +
							"        \t\t  parent.fr_main.document.frm.submit();return false " + ql + "><img align='middle' src='graphics/view_on2.gif'  border='0'>&nbsp;" + dbread["ViewDesc"].ToString().Replace("~s~","") + "&nbsp;&nbsp;</a>&nbsp;";
						viewsList=viewsList + "<font color=silver size=1>|</font>";
					}
				else
					{
						viewsList=viewsList + "&nbsp;<a style='text-decoration:none' id=v_" + dbread["ViewID"] + " href='' class='ViewsText' onclick=" + ql + "setView('" + dbread["ViewID"] + "');parent.fr_main.document.frm.vw1.value='" + dbread["ViewID"] + "';parent.fr_main.document.frm.action='content_myviews.aspx?key=" + UrlArg(Request["Key"]) + "&userid=" + UrlArg(Request["UserID"]) + "&colors=" + UrlArg(Request["Colors"]) + "&vw=" + dbread["ViewID"] + "';" +
							"        \t\t  parent.fr_main.document.frm.submit();return false " + ql + "><img align='middle' src='graphics/view_off2b.gif'  border='0'>&nbsp;" + dbread["ViewDesc"].ToString().Replace("~s~","") + "&nbsp;&nbsp;</a>&nbsp;";
						viewsList=viewsList + "<font color=silver size=1>|</font>";
					}

			}
			dbread.Close();
			// Each link is followed by the 34-character separator "<font color=silver
			// size=1>|</font>". Cutting 34 characters removes only the last one.
			if(viewsList!="") viewsList=viewsList.Substring(0,viewsList.Length-34);
			MyViews.Text=viewsList;
			// For fn=setTab, the requested TabName is passed to the page's script through the
			// hidden field.
			if(Request["fn"]=="setTab") hdnSetTab.Value=Request["TabName"];
		}

		/// <summary>
		/// InitializeComponent attaches Page_Load to Load before the base OnInit runs.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent() {    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	 }
 }
