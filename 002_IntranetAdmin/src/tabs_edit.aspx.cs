/*
 * Provides a popup page for editing one existing intranet tab, found by the TabID request value
 * with its "Tab_" prefix removed (for example "Tab_News" selects the row whose TabName is "News").
 * On first load it reads the tab's row and sets the radio buttons and input controls by TabType:
 * "DocRep", "Link", or anything else as HTML content. The radio handlers switch which inputs are
 * enabled, and the editor button sends the user to html_editor.aspx for the tab's HTML file.
 * Saving updates the row according to the checked radio button, renames the content file under
 * /Intranet/TabContent when needed, then writes scripts that reload the opener's frames and close
 * the window.
 */
namespace IntranetAdmin
{
	using System;
	using System.ComponentModel;
	using System.Web; 
	using System.Web.SessionState; 
	using System.Web.UI; 
	using System.Web.UI.WebControls; 
	using System.Web.UI.HtmlControls; 
	using MySql.Data.MySqlClient;
	using System.IO;


	/// <summary>
	///		Summary description for tabs_edit.
	/// </summary>
	public class tabs_edit : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtTabLabel;
		protected System.Web.UI.WebControls.RadioButton rdLink;
		protected System.Web.UI.WebControls.RadioButton rdContent;
		protected System.Web.UI.WebControls.Label lblLink;
		protected System.Web.UI.WebControls.TextBox txtTabLink;
		protected System.Web.UI.WebControls.Label lblContent;
		protected System.Web.UI.WebControls.Button cmdLaunchEditor;
		protected System.Web.UI.HtmlControls.HtmlInputButton cmdPreview;
		/// <summary>
		/// The three radio buttons stand for the three tab types; Page_Load checks the stored type
		/// and disables the choices that do not apply.
		/// </summary>
		protected System.Web.UI.WebControls.RadioButton rdDocRep;
		protected System.Web.UI.WebControls.TextBox Textbox1;
		protected System.Web.UI.WebControls.Label lblDocRep;
		protected System.Web.UI.WebControls.Button cmdSave;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Runs only on the first GET, so control values posted back before cmdSave_Click are
			// not overwritten by the database values.
			if (!Page.IsPostBack)
			{
				string tabpage 	= "";
				string tabdesc 	= "";
				string tabtype 	= "";
				clsDatabaseStuff  database 	= new clsDatabaseStuff();
				MySqlDataReader dr;
								
				//get settings from database
				string strSQL = "SELECT TabID,TabName,TabDesc,Page,TabType FROM intranet_tabs WHERE TabName = '" + MySqlHelper.EscapeString(Request["TabID"].Replace("Tab_","")) +  "'";
				dr = database.FillDataReader(strSQL);
				dr.Read();
				tabpage  	 	= dr["Page"].ToString();
				tabdesc  	 	= dr["TabDesc"].ToString();
				tabtype	 	= dr["TabType"].ToString();
				dr.Close();
				
				// load info
				if(tabtype == "DocRep")			{
					txtTabLink.Text = tabpage;
					txtTabLabel.Text = tabdesc;
					rdLink.Checked = false;
					rdContent.Checked = false;
					rdDocRep.Checked = true;
					rdLink.Enabled=false;
					rdContent.Enabled=false;
					lblLink.Enabled = false;
					txtTabLink.Enabled = false;
					lblContent.Enabled = false;
					cmdLaunchEditor.Enabled = false;
					lblDocRep.Enabled = true;
					
				    lblDocRep.ForeColor = System.Drawing.Color.OrangeRed;	
				}	else if(tabtype == "Link")			{
					txtTabLink.Text = tabpage;
					txtTabLabel.Text = tabdesc;
					rdLink.Checked = true;
					rdContent.Checked = false;
					rdDocRep.Checked = false;
					rdLink.Enabled=true;
					rdContent.Enabled=false;
					rdDocRep.Enabled=false;
					lblLink.Enabled = true;
					txtTabLink.Enabled = true;
					lblContent.Enabled = false;
					cmdLaunchEditor.Enabled = false;
					lblDocRep.Enabled = false;
				} else {
					rdLink.Checked = false;
					rdContent.Checked = true;
					rdLink.Enabled=false;
					rdContent.Enabled=true;
					rdDocRep.Checked = false;
					lblContent.Enabled = true;
					cmdLaunchEditor.Enabled = true;
					lblLink.Enabled = false;
					txtTabLink.Enabled = false;
					rdDocRep.Enabled=false;
					txtTabLabel.Text = tabdesc;
					lblDocRep.Enabled = false;
				}			

			}
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so that Page_Load and the click handlers are attached
			// before the page reaches its Load and postback events.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.rdLink.CheckedChanged += new System.EventHandler(this.rdLink_CheckedChanged);
			this.rdContent.CheckedChanged += new System.EventHandler(this.rdContent_CheckedChanged);
			this.cmdLaunchEditor.Click += new System.EventHandler(this.cmdLaunchEditor_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		/// <summary>
		/// Switching to link mode enables the URL input and disables the content editor;
		/// rdContent_CheckedChanged does the reverse.
		/// </summary>
		private void rdLink_CheckedChanged(object sender, System.EventArgs e)
		{

			lblContent.Enabled = false;
			cmdLaunchEditor.Enabled = false;
			lblLink.Enabled = true;
			txtTabLink.Enabled = true;
		}

		private void rdContent_CheckedChanged(object sender, System.EventArgs e)
		{

			lblContent.Enabled = true;
			cmdLaunchEditor.Enabled = true;
			lblLink.Enabled = false;
			txtTabLink.Enabled = false;
		}

		private void cmdLaunchEditor_Click(object sender, System.EventArgs e)
		{
			// The file name comes from the current TabID rather than the edited label, so the
			// editor opens the existing file; tabname is the label with apostrophes doubled and
			// spaces removed. Passing true ends the response here.
			Response.Redirect("html_editor.aspx?Colors=" + Request["Colors"] + "&Key=" + Request["Key"] + "&fn=load&&filename=" + Server.UrlEncode(Request["TabID"].Replace("Tab_","") + ".html") + "&userid=" + Request["UserID"] + "&tabdesc=" + Server.UrlEncode(txtTabLabel.Text.Replace("'","''")) + "&tabname=" + Server.UrlEncode(txtTabLabel.Text.Replace("'","''").Replace(" ","")) , true);
			
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			
			string objSQL 	= "";
			clsDatabaseStuff  objDatabase 	= new clsDatabaseStuff();

			string gDelimiter = "";
			// gDelimiter holds a single double-quote character, used below to strip double quotes
			// from the label.
			gDelimiter = gDelimiter + '"';
			// Removes the punctuation in the pattern plus quotes, carets, commas and backslashes;
			// for example "R&D (EU)" becomes "R&D EU".
			string filteredTabDesc = System.Text.RegularExpressions.Regex.Replace(txtTabLabel.Text, @"[`]|[~]|[!]|[@]|[#]|[$]|[%]|[*]|[(]|[)]|[-]|[_]|[+]|[=]|[{]|[}]|[[]|[]]|[|]|[\]|[:]|[;]|[<]|[>]|[!]|[.]|[?]|[/]", "").Replace("'", "''").Replace(gDelimiter,"").Replace("^","").Replace(",","").Replace("\\", "").Replace("'","");
			string filteredName = System.Text.RegularExpressions.Regex.Replace(txtTabLabel.Text, @"[`]|[~]|[!]|[@]|[#]|[$]|[%]|[*]|[(]|[)]|[-]|[_]|[+]|[=]|[{]|[}]|[[]|[]]|[|]|[\]|[:]|[;]|[<]|[>]|[!]|[.]|[?]|[/]", "").Replace("'", "''").Replace(gDelimiter,"").Replace("^","").Replace(",","").Replace("\\", "").Replace("'","");

			
			// The three type checks are separate ifs, and each writes its own response scripts.
			if(rdDocRep.Checked == true)
			{
				objSQL 	= "UPDATE intranet_tabs SET TabDesc ='" + MySqlHelper.EscapeString(txtTabLabel.Text.Replace("'","")) +  "'   WHERE TabName = '" +  MySqlHelper.EscapeString(Request["TabID"].Replace("Tab_","")) +  "'";
				objDatabase.ExecuteSQL(objSQL);
				
				//takeover iframes and reload intranet top 
				string redirectScript;

				redirectScript	="<script>opener.parent.fr_top.document.location.href='/Intranet/intranet_top.aspx?Colors=" + Server.UrlEncode(Request["Colors"]) + "&Key=" + Server.UrlEncode(Request["Key"]) + "&settabs=off&userid="  + Server.UrlEncode(Request["UserID"]) + "'</script>";
				Response.Write(redirectScript);
				// Shows the saved message in the main frame inside try so a missing frame does not
				// stop window.close().
				Response.Write("<script>try{opener.parent.fr_main.document.location='/IntranetAdmin/message.aspx?status=y&msg=Settings have been saved!'} catch(e){};window.close()</script>");
			}

			if(rdLink.Checked == true)
			{
				// TabDesc is assigned twice; MySQL applies SET assignments left to right, so
				// filteredTabDesc is the stored value. TabName becomes the filtered label without
				// spaces, e.g. "R&D (EU)" gives "R&DEU".
				objSQL 	= "UPDATE intranet_tabs SET TabDesc ='" + MySqlHelper.EscapeString(txtTabLabel.Text.Replace("'","")) +  "',  Page='" + MySqlHelper.EscapeString(txtTabLink.Text.Replace("'","")) + "',  TabDesc='" + filteredTabDesc.Replace("'","") + "',  TabName='" + filteredName.Replace("'","").Replace(" ","") + "',  TabType='Link' WHERE  TabName = '" +  MySqlHelper.EscapeString(Request["TabID"].Replace("Tab_","")) +  "'";
				
				if(txtTabLink.Text.StartsWith("www")==true)
				{
					Response.Redirect("/IntranetAdmin/message.aspx?lastpage=tabs_add&showbutton=y&msg=Cannot add external sites for security reasons!");
				}
				else if (txtTabLink.Text.StartsWith("http://www")==true)
				{
					Response.Redirect("/IntranetAdmin/message.aspx?lastpage=tabs_add&showbutton=y&msg=Cannot add external sites for security reasons!");
				}
				else if (txtTabLink.Text.StartsWith("http://")==true)
				{
					objDatabase.ExecuteSQL(objSQL);
					
					//takeover iframes and reload intranet top 
					string redirectScript;
					
					redirectScript	="<script>opener.parent.fr_top.document.location.href='/Intranet/intranet_top.aspx?Colors=" + Server.UrlEncode(Request["Colors"]) + "&Key=" + Server.UrlEncode(Request["Key"]) + "&settabs=off&userid="  + Server.UrlEncode(Request["UserID"]) + "'</script>";
					Response.Write(redirectScript);
					Response.Write("<script>try{opener.parent.fr_main.document.location='/IntranetAdmin/message.aspx?status=y&msg=Settings have been saved!'} catch(e){};window.close()</script>");
				}
				else
				{
					objDatabase.ExecuteSQL(objSQL);
					
					//takeover iframes and reload intranet top 
					string redirectScript;
					
					redirectScript	="<script>opener.parent.fr_top.document.location.href='/Intranet/intranet_top.aspx?Colors=" + Server.UrlEncode(Request["Colors"]) + "&Key=" + Server.UrlEncode(Request["Key"]) + "&settabs=off&userid="  + Server.UrlEncode(Request["UserID"]) + "'</script>";
					Response.Write(redirectScript);
					Response.Write("<script>try{opener.parent.fr_main.document.location='/IntranetAdmin/message.aspx?status=y&msg=Settings have been saved!'} catch(e){};window.close()</script>");
				}	
			}
			
			if(rdContent.Checked == true)
			{
				//we need to rename the file
				string original_path  	= "/Intranet/TabContent/"  + Request["TabID"].Replace("Tab_","") + ".html";
				// The new file name is the label without apostrophes and spaces, so "Team News"
				// gives /Intranet/TabContent/TeamNews.html, matching the TabName and Page values
				// written below.
				string newpath 			= "/Intranet/TabContent/"  + txtTabLabel.Text.Replace("'","").Replace(" ","") + ".html";
				// Both paths are mapped and checked before the UPDATE, so a label that resolves
				// outside the content folder throws before the row changes.
				string mappedOriginal	= MapTabContentPath(original_path);
				string mappedNew		= MapTabContentPath(newpath);

				objSQL 	= "UPDATE intranet_tabs SET TabDesc ='" + MySqlHelper.EscapeString(txtTabLabel.Text.Replace("'","")) +  "',  TabName='" + MySqlHelper.EscapeString(txtTabLabel.Text.Replace("'","").Replace(" ","")) + "',  Page='TabContent/" + MySqlHelper.EscapeString(txtTabLabel.Text.Replace("'","").Replace(" ","")) + ".html'   WHERE TabName = '" +  MySqlHelper.EscapeString(Request["TabID"].Replace("Tab_","")) +  "'";
				objDatabase.ExecuteSQL(objSQL);



				// Skipped when the name is unchanged, since copying the file onto itself and then
				// deleting it would remove the content. Copy with overwrite then Delete replaces
				// any existing target file.
				if(original_path != newpath)
				{
					File.Copy(mappedOriginal, mappedNew, true);
					File.Delete(mappedOriginal);
				}



				string redirectScript;

				//takeover iframes and reload intranet top 
				
				redirectScript	="<script>opener.document.location.href='/Intranet/intranet_top.aspx?Colors=" + Server.UrlEncode(Request["Colors"]) + "&Key=" + Server.UrlEncode(Request["Key"]) + "&userid="  + Server.UrlEncode(Request["UserID"]) + "'</script>";
				// Content saves reload the opener itself as well as its parent's top frame; only
				// the second load passes settabs=off.
				Response.Write(redirectScript);

				redirectScript	="<script>opener.parent.fr_top.document.location.href='/Intranet/intranet_top.aspx?Colors=" + Server.UrlEncode(Request["Colors"]) + "&Key=" + Server.UrlEncode(Request["Key"]) + "&settabs=off&userid="  + Server.UrlEncode(Request["UserID"]) + "'</script>";
				Response.Write(redirectScript);
				
				
				

				Response.Write("<script>try{opener.parent.fr_main.document.location='/IntranetAdmin/message.aspx?status=y&msg=Settings have been saved!'} catch(e){};window.close()</script>");
			}
		}

		/// <summary>
		/// Maps a virtual path under /Intranet/TabContent/ to a full file path and throws an HTTP
		/// 400 if the normalized path leaves that folder.
		/// </summary>
		private string MapTabContentPath(string virtualPath)
		{
			string baseDir = Path.GetFullPath(clsDatabaseStuff.MapPortalPath("/Intranet/TabContent/"));
			// The trailing separator keeps a sibling folder such as "TabContentOld" from passing
			// the prefix test below.
			if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				baseDir += Path.DirectorySeparatorChar;
			}
			string fullPath = Path.GetFullPath(clsDatabaseStuff.MapPortalPath(virtualPath));
			// Path.GetFullPath resolves ".." segments first, so a label like "../x" resolves
			// outside the base folder and is rejected here.
			if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
			{
				throw new HttpException(400, "Invalid tab name.");
			}
			return fullPath;
		}
		
		
	}
}
