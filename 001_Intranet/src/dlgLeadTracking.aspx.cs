/*
 * Backs a popup dialog that adds, edits or deletes one row of leadstracking_contacts, then reloads
 * a frame in the opener window and closes itself. On first load in "edit" mode it copies the row
 * named by the ID request value into the text boxes; otherwise it only sets the heading. Save
 * reads the lead-tracking application's cid and the total contact count and may redirect away. It
 * then looks up the owner's display name and runs an UPDATE or an INSERT built from the text
 * boxes. Every value placed in SQL passes through SqlSafe, and every value placed in script passes
 * through ScriptUrlValue.
 */
using System;
using MySql.Data;
using MySql.Data.MySqlClient;

namespace Intranet
{
	/// <summary>
	/// The request values fn, ID and UserID drive every handler, so each postback must carry them
	/// again.
	/// </summary>
	public class dlgLeadTracking : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtFName;
		protected System.Web.UI.WebControls.TextBox txtLName;
		protected System.Web.UI.WebControls.TextBox txtAddress;
		protected System.Web.UI.WebControls.TextBox txtCity;
		protected System.Web.UI.WebControls.TextBox txtState;
		protected System.Web.UI.WebControls.TextBox txtNotes;
		protected System.Web.UI.WebControls.TextBox txtZip;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.TextBox txtCell;
		protected System.Web.UI.WebControls.TextBox txtPhone;
		protected System.Web.UI.WebControls.TextBox txtCompany;
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.TextBox txtStatus;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.Button cmdDelete;
		protected System.Web.UI.WebControls.Button cmdImport;
		/// <summary>
		/// Heading element whose inner HTML is set to "Edit Lead" or "Add Lead" on first load.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlGenericControl headertext;
	
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Filling only on the first request matters: on a postback the boxes hold what the
			// user typed, and re-reading the row would overwrite those edits before Save reads
			// them.
			if (!IsPostBack)
			{
				if (Request["fn"]=="edit")
				{
					string SQL;
					MySqlDataReader dr;
 					clsDatabaseStuff dbobj = new clsDatabaseStuff();
					SQL = "select UserID,FName,LName,Address,City,State,Zip,Phone,Mobile,Email,Notes,Company,owner,lastactivitydate,Title,Status from leadstracking_contacts where contactid = '" + SqlSafe(Request["ID"]) + "'";
					dr = dbobj.FillDataReader(SQL);
					// When no row matches ID, the boxes stay empty but the heading still reads
					// "Edit Lead".
					if (dr.Read())
					{
						txtFName.Text = dr["FName"].ToString();
						txtLName.Text= dr["LName"].ToString();
						txtAddress.Text= dr["Address"].ToString();
						txtCity.Text= dr["City"].ToString();
						txtState.Text= dr["State"].ToString();
						txtZip.Text= dr["Zip"].ToString();
						txtPhone.Text= dr["Phone"].ToString();
						txtCell.Text= dr["Mobile"].ToString();
						txtEmail.Text= dr["Email"].ToString();
						txtNotes.Text= dr["Notes"].ToString();
						txtCompany.Text= dr["Company"].ToString();
						txtTitle.Text= dr["Title"].ToString();
						txtStatus.Text= dr["Status"].ToString();
						
					}
					dr.Close();
					headertext.InnerHtml = "Edit Lead";
				}
				else
					headertext.InnerHtml = "Add Lead";
			}

		}


		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches the handlers before base.OnInit, so Page_Load is in place
		/// when the Load event fires.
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
			this.cmdImport.Click += new System.EventHandler(this.cmdImport_Click);
			this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string SQL;
			string Quotes = "";
			// Quotes holds one double-quote character (char 34), stripped from each text field
			// along with apostrophes.
			Quotes += Convert.ToString((char)(34));
			clsDatabaseStuff dbobj = new clsDatabaseStuff();
			MySqlDataReader dr;
			string UserID = Request["UserID"];
			
			// Only the first returned row's cid is used.
			SQL = "select cid from applications where apptype='leadtracking'";
			dr = dbobj.FillDataReader(SQL);		
			dr.Read();
			string cid = dr["cid"].ToString();
			dr.Close();

			SQL = "select count(*) as cnt from leadstracking_contacts";
			dr = dbobj.FillDataReader(SQL);		
			dr.Read();
			string cnt = dr["cnt"].ToString();
			dr.Close();

			// With cid "0" and cnt "3", Save redirects and stores nothing; with cnt "2" it goes
			// on. The count is parsed as UInt16, so it must stay within 0 to 65535.
			if (cid=="0" && Convert.ToUInt16(cnt)>=3)
			    Response.Redirect("appinfo_leads.aspx");


			// Owner is stored as the user's "first last" name, not the user ID.
			SQL = "select concat(fname,' ',lname) as name from user_info where userid = '" + SqlSafe(UserID) + "'";
			dr = dbobj.FillDataReader(SQL);		
			dr.Read();
			string name = dr["name"].ToString();
			dr.Close();

			// The same fn flag that chose the heading on load picks UPDATE over INSERT here.
			if (Request["fn"] == "edit")
						{
			
							// This script is only buffered and reaches the browser with the rest
							// of the response, after the update below has run.
							Response.Write("<script>opener.top.parent.fr_main.closeDialog()</script>");
							// Apostrophes and double quotes are removed outright rather than kept,
							// then the rest is escaped. Notes also loses CR and LF, so "a\r\nb" is
							// stored as "ab". lastactivitydate comes from the database's now().
							SQL = "update leadstracking_contacts set FName='" + SqlSafe((txtFName.Text).Replace("'","").Replace(Quotes,"")) + "',LName='" + SqlSafe((txtLName.Text).Replace("'","").Replace(Quotes,"")) + "',Address='" + SqlSafe((txtAddress.Text).Replace("'","").Replace(Quotes,"")) + "', City='" + SqlSafe((txtCity.Text).Replace("'","").Replace(Quotes,""))
								+ "', State='" + SqlSafe((txtState.Text).Replace("'","").Replace(Quotes,"")) + "', Zip='" + SqlSafe((txtZip.Text).Replace("'","").Replace(Quotes,"")) + "', Phone='" + SqlSafe((txtPhone.Text).Replace("'","").Replace(Quotes,"")) + "', Mobile='" + SqlSafe((txtCell.Text).Replace("'","").Replace(Quotes,"")) 
								+ "', Status='" + SqlSafe((txtStatus.Text).Replace("'","").Replace(Quotes,""))
								+ "', Title='" + SqlSafe((txtTitle.Text).Replace("'","").Replace(Quotes,""))
								+ "', Company='" + SqlSafe((txtCompany.Text).Replace("'","").Replace(Quotes,""))
								+ "', Email='" + SqlSafe((txtEmail.Text).Replace("'","").Replace(Quotes,"")) + "', lastactivitydate=now(), Owner='" + SqlSafe(name) + "', Notes='" + SqlSafe((txtNotes.Text).Replace("'","").Replace(Quotes,"").Replace("\r","").Replace("\n",""))
								+ "' where ContactID = '" + SqlSafe(Request["ID"]) + "'";

							dbobj.ExecuteSQL(SQL);
							// Reloads the opener's list frame for the same user before the popup
							// closes itself.
							Response.Write("<script>opener.document.frames['fr_modLeadTracking'].location.href='modLeadTracking.aspx?userid=" + ScriptUrlValue(Request["UserID"]) + "'</script>");							
							Response.Write("<script>window.close()</script>");
					 	}
						else
						{
							// The column list and the values list must stay in step; note Mobile
							// follows Status here.
							SQL = "insert into leadstracking_contacts(owner,lastactivitydate,UserID,FName,LName,Address,City,State,Zip,Phone,Company,Title,Status,Mobile,Email,Notes)";
							SQL += "values('" + SqlSafe(name) + "',now(),'" + SqlSafe(UserID) + "','" + SqlSafe((txtFName.Text).Replace("'","").Replace(Quotes,"")) + "','" + SqlSafe((txtLName.Text).Replace("'","").Replace(Quotes,"")) + "','" + SqlSafe((txtAddress.Text).Replace("'","").Replace(Quotes,"")) + "','" + SqlSafe((txtCity.Text).Replace("'","").Replace(Quotes,"")) + "','" + SqlSafe((txtState.Text).Replace("'","").Replace(Quotes,"")) 
								+ "','" + SqlSafe((txtZip.Text).Replace("'","").Replace(Quotes,"")) + "','" + SqlSafe((txtPhone.Text).Replace("'","").Replace(Quotes,"")) 
								+ "','" + SqlSafe((txtCompany.Text).Replace("'","").Replace(Quotes,"")) 
								+ "','" + SqlSafe((txtTitle.Text).Replace("'","").Replace(Quotes,"")) 
								+ "','" + SqlSafe((txtStatus.Text).Replace("'","").Replace(Quotes,"")) 
								+ "','" + SqlSafe((txtCell.Text).Replace("'","").Replace(Quotes,"")) + "','" + SqlSafe((txtEmail.Text).Replace("'","").Replace(Quotes,""))					
								+ "','" + SqlSafe((txtNotes.Text).Replace("'","").Replace(Quotes,"").Replace("\r","").Replace("\n","")) + "')";
							dbobj.ExecuteSQL(SQL);
							Response.Write("<script>opener.document.frames['fr_modLeadTracking'].location.href='modLeadTracking.aspx?userid=" + ScriptUrlValue(Request["UserID"]) + "'</script>");							
							Response.Write("<script>window.close()</script>");
				
						}
			}

		private void cmdDelete_Click(object sender, System.EventArgs e)
		{
			string SQL;
			clsDatabaseStuff dbobj = new clsDatabaseStuff();
							
			// Removes the row whose contactid equals ID; an ID that matches nothing deletes
			// nothing but still refreshes and closes.
			SQL = "delete from leadstracking_contacts where contactid='" + SqlSafe(Request["ID"]) + "'";
			dbobj.ExecuteSQL(SQL);
			Response.Write("<script>opener.document.frames['fr_modLeadTracking'].location.href='modLeadTracking.aspx?userid=" + ScriptUrlValue(Request["UserID"]) + "'</script>");
			Response.Write("<script>window.close()</script>");		

		}

		private void cmdImport_Click(object sender, System.EventArgs e)
		{
			// Leaves the dialog for the import page, passing UserID on under the key Userid.
			Response.Redirect("dlgContactsImport.aspx?Userid=" + Request["UserID"]);

		}

		/// <summary>
		/// URL-encodes first so the value fits a query string, then JavaScript-string-encodes it to
		/// sit inside the single-quoted href literal; for example "a b" becomes "a+b", and null
		/// becomes "".
		/// </summary>
		private static string ScriptUrlValue(string value)
		{
			return System.Web.HttpUtility.JavaScriptStringEncode(System.Web.HttpUtility.UrlEncode(value ?? ""));
		}

		/// <summary>
		/// Null maps to "", so the statement gets an empty quoted literal; other input is escaped
		/// by MySqlHelper.EscapeString for use inside single quotes.
		/// </summary>
		private static string SqlSafe(string value)
		{
			if (value == null)
				return "";
			return MySqlHelper.EscapeString(value);
		}
		
	}
}
