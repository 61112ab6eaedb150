/*
 * Adds, edits and deletes one row of user_contacts in a popup window, driven by the request values
 * fn, ID and UserID. On first load with fn=edit it reads the row matching both ID and UserID into
 * the text boxes; otherwise it shows an empty "Add Contact" form. Save updates or inserts through
 * clsDatabaseStuff.ExecuteSQL, and Delete removes the row. Both then write scripts that reload the
 * opener's fr_modContacts frame for the same UserID and close this window.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MySql.Data.MySqlClient;

namespace Intranet
{
	/// <summary>
	/// Summary description for dlgContacts.
	/// </summary>
	public class dlgContacts : System.Web.UI.Page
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
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.Button cmdDelete;
		protected System.Web.UI.HtmlControls.HtmlGenericControl headertext;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Page_Load runs before the button Click handlers, so refilling the boxes on a
			// postback would overwrite the user's edits before cmdSave_Click reads them.
			if(!Page.IsPostBack)
			{
		
				if(Request["fn"] == "edit")
				{
					string SqlStr;
					MySqlDataReader DR;                
					string Quote = string.Concat("" ,'"');

					clsDatabaseStuff cDB = new clsDatabaseStuff();

					SqlStr = "select UserID,FName,LName,Address,City,State,Zip,Phone,Mobile,Email,Notes " +
						"from user_contacts where contactid = @ID and UserID = @UserID";

					// The row must match both ID and UserID, so an ID that belongs to another user
					// returns no row and the fields stay empty. The reader keeps its connection
					// open until DR.Close, which also closes that connection.
					DR = cDB.FillDataReader(SqlStr, new MySqlParameter("@ID", Request["ID"]), new MySqlParameter("@UserID", Request["UserID"]));
                
					// If no row matches, the boxes stay blank but the header still reads "Edit
					// Contact".
					if(DR.Read())
					{
						txtFName.Text = DR["FName"].ToString();
						txtLName.Text = DR["LName"].ToString();
						txtAddress.Text = DR["Address"].ToString();
						txtCity.Text = DR["City"].ToString();
						txtState.Text = DR["State"].ToString();
						txtZip.Text = DR["Zip"].ToString();
						txtPhone.Text = DR["Phone"].ToString();
						txtCell.Text = DR["Mobile"].ToString();
						txtEmail.Text = DR["Email"].ToString();
						txtNotes.Text = DR["Notes"].ToString();
					}
                
					DR.Close();
					headertext.InnerHtml = "Edit Contact";

				}
				else
					headertext.InnerHtml = "Add Contact";
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent must run here, before the page loads, or neither Page_Load nor
			// the two Click handlers are ever attached.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void cmdSave_Click(object sender, System.EventArgs e)
		{


			// Nothing from Page_Load is kept between requests, so fn, ID and UserID are read from
			// the request again on this postback.
			string SqlStr;                
			string Quote = string.Concat("" ,'"');

			clsDatabaseStuff cDB = new clsDatabaseStuff();


			//==========================================
			// Add & Update
			//==========================================
			if(Request["fn"] == "edit")
			{
				// Everything written to the response runs in the browser only after the handler
				// finishes, so this script is sent together with the reload and close scripts
				// below.
				Response.Write("<script>opener.top.parent.fr_main.closeDialog()</script>");

				SqlStr = "update user_contacts set FName=@FName,LName=@LName,Address=@Address, City=@City, State=@State, Zip=@Zip, Phone=@Phone, Mobile=@Mobile, Email=@Email, Notes=@Notes where ContactID = @ID and UserID = @UserID";
								
				// The parameters are named, so their order does not have to follow the SQL.
				// ExecuteSQL opens its own connection and closes it after the statement runs.
				cDB.ExecuteSQL(SqlStr, new MySqlParameter("@FName", txtFName.Text), new MySqlParameter("@LName", txtLName.Text), new MySqlParameter("@Address", txtAddress.Text),
					new MySqlParameter("@City", txtCity.Text), new MySqlParameter("@State", txtState.Text), new MySqlParameter("@Zip", txtZip.Text),
					new MySqlParameter("@Phone", txtPhone.Text), new MySqlParameter("@Mobile", txtCell.Text), new MySqlParameter("@Email", txtEmail.Text),
					new MySqlParameter("@Notes", txtNotes.Text), new MySqlParameter("@ID", Request["ID"]), new MySqlParameter("@UserID", Request["UserID"]));
				
				// A null UserID becomes "" first, because Uri.EscapeDataString throws on null.
				// Escaping turns a value like "a b" into "a%20b", so it cannot break the URL or
				// the quoted script string.
				Response.Write("<script>opener.document.frames['fr_modContacts'].location.href='modContacts.aspx?userid="+ Uri.EscapeDataString(Request["UserID"] ?? "") +"'</script>");
				Response.Write("<script>window.close()</script>");
			}
			else
			{
				SqlStr = "insert into user_contacts(UserID,FName,LName,Address,City,State,Zip,Phone,Mobile,Email,Notes)values("
				           + "@UserID,@FName,@LName,@Address,@City,@State,@Zip,@Phone,@Mobile,@Email,@Notes)";

				// UserID comes from the request, so the new contact is filed under whichever user
				// the dialog was opened for.
				cDB.ExecuteSQL(SqlStr, new MySqlParameter("@UserID", Request["UserID"]), new MySqlParameter("@FName", txtFName.Text), new MySqlParameter("@LName", txtLName.Text),
					new MySqlParameter("@Address", txtAddress.Text), new MySqlParameter("@City", txtCity.Text), new MySqlParameter("@State", txtState.Text),
					new MySqlParameter("@Zip", txtZip.Text), new MySqlParameter("@Phone", txtPhone.Text), new MySqlParameter("@Mobile", txtCell.Text),
					new MySqlParameter("@Email", txtEmail.Text), new MySqlParameter("@Notes", txtNotes.Text));

				Response.Write("<script>opener.document.frames['fr_modContacts'].location.href='modContacts.aspx?userid="+ Uri.EscapeDataString(Request["UserID"] ?? "") +"'</script>");
				Response.Write("<script>window.close()</script>");
			}

		}

		private void cmdDelete_Click(object sender, System.EventArgs e)
		{

			string SqlStr;                
			string Quote = string.Concat("" ,'"');

			clsDatabaseStuff cDB = new clsDatabaseStuff();

			SqlStr = "delete from user_contacts where contactid=@ID and UserID = @UserID";
			// If ID and UserID match no row, nothing is deleted and no error is raised, but the
			// opener's list is still reloaded.
			cDB.ExecuteSQL(SqlStr, new MySqlParameter("@ID", Request["ID"]), new MySqlParameter("@UserID", Request["UserID"]));

			Response.Write("<script>opener.document.frames['fr_modContacts'].location.href='modContacts.aspx?userid="+ Uri.EscapeDataString(Request["UserID"] ?? "") +"'</script>");

			Response.Write("<script>window.close()</script>");
		}

	}
}
