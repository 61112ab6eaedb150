/*
 * Adds one row to intranet_tabs, either a document-repository tab or a link tab. On first load it
 * looks up the group description for the UserID in the query string and shows either the admin
 * section or the user section. Three radio handlers enable the controls for link, content or
 * document-repository mode. cmdSave reads which radio is checked to choose the insert, and it does
 * nothing if neither the document-repository nor the link radio is checked. Saving cleans the
 * label, fixes the next tab id below 1000 with SET insert_id, inserts the row, then refreshes the
 * opener's frames and closes the popup.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

//uses MySql

namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for tabs_add.
	/// </summary>
	public class tabs_add : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtTabLabel;
		protected System.Web.UI.WebControls.Label lblLink;
		protected System.Web.UI.WebControls.TextBox txtTabLink;
		protected System.Web.UI.WebControls.RadioButton rdContent;
		protected System.Web.UI.WebControls.RadioButton rdDocRep;
		protected System.Web.UI.WebControls.Label lblDocRep1;
		protected System.Web.UI.WebControls.Label lblDocRep2;
		protected System.Web.UI.WebControls.Label lblContent;
		protected System.Web.UI.WebControls.Button cmdLaunchEditor;
		protected System.Web.UI.WebControls.Label lblFolders;
		protected System.Web.UI.WebControls.Button cmdLaunchFolderBuilder;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.RadioButton rdTabPublic;
		protected System.Web.UI.WebControls.RadioButton rdTabSecure;
		protected System.Web.UI.WebControls.RadioButton rdLink;
		protected System.Web.UI.WebControls.Literal litGroupDesc;
		protected System.Web.UI.HtmlControls.HtmlGenericControl secUser;
		protected System.Web.UI.HtmlControls.HtmlGenericControl secAdmin;

		#region Web Form Designer generated code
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
			this.rdLink.CheckedChanged += new System.EventHandler(this.rdLink_CheckedChanged);
			this.rdContent.CheckedChanged += new System.EventHandler(this.rdContent_CheckedChanged);
			this.rdDocRep.CheckedChanged += new System.EventHandler(this.rdDocRep_CheckedChanged);
			this.cmdLaunchEditor.Click += new System.EventHandler(this.cmdLaunchEditor_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Doubles backslashes and then single quotes, so a'b\c becomes a''b\\c; null yields an
		/// empty string.
		/// </summary>
		private static string EscapeSql(string value)
		{
			if(value==null)
				return "";
			return value.Replace("\\","\\\\").Replace("'","''");
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				string sSQL="";
				clsDatabaseStuff dbobj = new clsDatabaseStuff();

				MySql.Data.MySqlClient.MySqlDataReader dr3;

				string sGroupID="";
				string sGroupDesc="";

				
				// Joins the user's row to its group to fetch the group description shown on the
				// page.
				sSQL="select user_info.groupid,user_group.groupdesc " + 
					"from user_info,user_group " + 
					" where user_info.groupid = user_group.groupid and " + 
					" user_info.userid='" + EscapeSql(Request["UserID"]) + "'";

				dr3=dbobj.FillDataReader(sSQL);
				// When the user has no row or no matching group, the description is left blank and
				// loading continues.
				if(dr3.Read())
				{
					sGroupID = dr3["GroupID"].ToString();
					sGroupDesc = dr3["GroupDesc"].ToString();
					litGroupDesc.Text=sGroupDesc;

				}
				else
				{
					sGroupID = "";
					sGroupDesc = "";
					litGroupDesc.Text="";
				}
				dr3.Close();

				// Only the exact, case-sensitive UserID admin gets the admin section. Setting
				// display to an empty value clears the inline style, so the element falls back to
				// its default display.
				if(Request["UserID"]=="admin")
				{
					secAdmin.Attributes.Add("style", "display:");
					secUser.Attributes.Add("style","display:none");
				}
				else
				{
					secAdmin.Attributes.Add("style", "display:none");
					secUser.Attributes.Add("style","display:");
				}


			}
		}

		/// <summary>
		/// Each of the three radio handlers enables its own mode's controls and disables those of
		/// the other two modes.
		/// </summary>
		private void rdLink_CheckedChanged(object sender, System.EventArgs e)
		{
			lblContent.Enabled=false;
			cmdLaunchEditor.Enabled=false;

			lblLink.Enabled=true;
			txtTabLink.Enabled=true;

			lblDocRep1.Enabled=false;
			lblDocRep2.Enabled=false;
		}

		private void rdContent_CheckedChanged(object sender, System.EventArgs e)
		{
			lblContent.Enabled=true;
			cmdLaunchEditor.Enabled=true;

			lblLink.Enabled=false;
			txtTabLink.Enabled=false;

			lblDocRep1.Enabled=false;
			lblDocRep2.Enabled=false;
		}

		private void rdDocRep_CheckedChanged(object sender, System.EventArgs e)
		{
			lblContent.Enabled=false;
			cmdLaunchEditor.Enabled=false;

			lblLink.Enabled=false;
			txtTabLink.Enabled=false;

			lblDocRep1.Enabled=true;
			lblDocRep2.Enabled=true;
			// Only this handler sets the color, and neither of the other two resets it, so the
			// label stays OrangeRed after switching to another mode.
			lblDocRep2.ForeColor=System.Drawing.Color.OrangeRed;
		}

		private void cmdLaunchEditor_Click(object sender, System.EventArgs e)
		{
			// Passes the label twice: with single quotes doubled as tabdesc, and with quotes
			// doubled and spaces removed as tabname. Redirect with true ends the response here.
			Response.Redirect("html_editor.aspx?Colors=" + Request["Colors"] +
				"&Key=" + Request["Key"] +
				"&userid=" + Request["UserID"] +
				"&tabdesc=" + Server.UrlEncode(txtTabLabel.Text.Replace("'","''")) +
				"&tabname=" + Server.UrlEncode(txtTabLabel.Text.Replace("'","''").Replace(" ","")),true); 
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string sSQL="";
			clsDatabaseStuff dbobj = new clsDatabaseStuff();
			string sReturn = "" + Convert.ToChar(34);			
			// The regex strips punctuation such as parentheses and the exclamation mark, and later
			// steps remove the sReturn character, caret, comma and backslash. The quote is first
			// doubled and then removed entirely, so Team's Docs (new)! becomes Teams Docs new.
			string sTabDesc=System.Text.RegularExpressions.Regex.Replace(txtTabLabel.Text,"[`]|[~]|[!]|[@]|[#]|[$]|[%]|[*]|[(]|[)]|[-]|[_]|[+]|[=]|[{]|[}]|[[]|[]]|[|]|[\\]|[:]|[;]|[<]|[>]|[!]|[.]|[?]|[/]","").Replace("'","''").Replace(sReturn,"").Replace("^","").Replace(",","").Replace(@"\","").Replace("'",""); 
			// Cleaned exactly like sTabDesc; the two values differ only at insert time, where
			// spaces are removed from the name, giving TeamsDocsnew.
			string sTabName=System.Text.RegularExpressions.Regex.Replace(txtTabLabel.Text,"[`]|[~]|[!]|[@]|[#]|[$]|[%]|[*]|[(]|[)]|[-]|[_]|[+]|[=]|[{]|[}]|[[]|[]]|[|]|[\\]|[:]|[;]|[<]|[>]|[!]|[.]|[?]|[/]","").Replace("'","''").Replace(sReturn,"").Replace("^","").Replace(",","").Replace(@"\","").Replace("'",""); 
	
			if(rdDocRep.Checked)
			{
				// Ids of 1000 and above are ignored when finding the maximum. ifnull turns an
				// empty range into 0, so the first tab gets id 1, and with ids 3, 5 and 1200
				// present the next id is 6.
				sSQL="select ifnull(max(tabid),0) As MaxID from intranet_tabs where tabid <1000";
				MySql.Data.MySqlClient.MySqlDataReader dr = dbobj.FillDataReader(sSQL);
				dr.Read();
				int iMaxID = Convert.ToInt16(dr["MaxID"].ToString()) + 1;
				dr.Close();

				string sServer=Server.MachineName;

				// SET insert_id makes the insert use iMaxID, which must match the p value written
				// into the stored page link documents.aspx?p=iMaxID.
				sSQL="SET insert_id=" + iMaxID + ";INSERT INTO intranet_tabs(TabDesc,Page,TabName,TabType) VALUES('" + sTabDesc.Replace("'","''") + "','documents.aspx?p=" + iMaxID + "','" + sTabName.Replace("'","").Replace(" ","") + "','DocRep')";
				dbobj.ExecuteSQL(sSQL);
				// Same refresh as in the settings page: reloads the opener's top frame with the
				// encoded query values, shows a confirmation in the main frame and closes the
				// popup.
				Response.Write("<script>opener.parent.fr_top.document.location.href='/Intranet/intranet_top.aspx?Colors=" + Server.UrlEncode(Request["Colors"]) + "&Key=" + Server.UrlEncode(Request["Key"]) + "&settabs=off&userid=" + Server.UrlEncode(Request["UserID"]) +  "'</script>");
				Response.Write("<script>try{opener.parent.fr_main.document.location='/IntranetAdmin/message.aspx?status=y&msg=Settings have been saved!'} catch(e){};window.close()</script>");

			}
			else if(rdLink.Checked)
			{
				sSQL="select ifnull(max(tabid),0) As MaxID from intranet_tabs where tabid <1000";
				MySql.Data.MySqlClient.MySqlDataReader dr2 = dbobj.FillDataReader(sSQL);
				dr2.Read();
				int iMaxID = Convert.ToInt16(dr2["MaxID"].ToString()) + 1;
				dr2.Close();

				// The link text loses its single quotes before escaping and is stored as Page,
				// with TabType set to Link.
				sSQL="SET insert_id=" + iMaxID + ";INSERT INTO intranet_tabs(TabDesc,Page,TabName,TabType) VALUES('" + sTabDesc.Replace("'","''") + "','" + EscapeSql(txtTabLink.Text.Replace("'","")) + "','" + sTabName.Replace("'","").Replace(" ","") + "','Link')";


				if(txtTabLink.Text.StartsWith("www"))
					Response.Redirect("/IntranetAdmin/message.aspx?userid=" + Request["userid"]  + "&lastpage=tabs_add&showbutton=y&msg=Cannot add external sites for security reasons!");
				else if(txtTabLink.Text.StartsWith("http://www"))
					Response.Redirect("/IntranetAdmin/message.aspx?userid=" + Request["userid"]  + "&lastpage=tabs_add&showbutton=y&msg=Cannot add external sites for security reasons!");
				else if(txtTabLink.Text.StartsWith("http://"))
				{
					dbobj.ExecuteSQL(sSQL);
					if(rdTabSecure.Checked)
					{
					}
					
					Response.Write("<script>opener.parent.fr_top.document.location.href='/Intranet/intranet_top.aspx?Colors=" + Server.UrlEncode(Request["Colors"]) + "&Key=" + Server.UrlEncode(Request["Key"]) + "&settabs=off&userid=" + Server.UrlEncode(Request["UserID"]) +  "'</script>");
					Response.Write("<script>try{opener.parent.fr_main.document.location='/IntranetAdmin/message.aspx?status=y&msg=Settings have been saved!'} catch(e){};window.close()</script>");
				}
				else
				{
					dbobj.ExecuteSQL(sSQL);
                    Response.Write("<script>opener.parent.fr_top.document.location.href='/Intranet/intranet_top.aspx?Colors=" + Server.UrlEncode(Request["Colors"]) + "&Key=" + Server.UrlEncode(Request["Key"]) + "&settabs=off&userid=" + Server.UrlEncode(Request["UserID"]) +  "'</script>");
                    Response.Write("<script>try{opener.parent.fr_main.document.location='/IntranetAdmin/message.aspx?status=y&msg=Settings have been saved!'} catch(e){};window.close()</script>");
				}
			}
		}
	}
}
