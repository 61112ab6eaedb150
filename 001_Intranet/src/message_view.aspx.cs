/*
 * Shows one bulletin-board message, picked by the MessageID request value, in a popup window. The
 * first request loads the message and the poster's name, HTML-encoding the text, and shows Delete
 * only when the poster's UserID matches the UserID request value. Delete removes the row, writes
 * script that reloads the bulletin-board frame in the opener, and closes the popup; OK only closes
 * it.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace Intranet
{
	public class message_view : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label lblPostDate;
		protected System.Web.UI.WebControls.Label lblSubject;
		protected System.Web.UI.WebControls.Button cmdOK;
		protected System.Web.UI.WebControls.Button cmdDelete;
		protected System.Web.UI.WebControls.Label lblMessage;
		


		/// <summary>
		/// Turns a request value into a whole number for SQL text; TryParse leaves 0 on failure, so
		/// "42" gives "42" while "abc", "" or null give "0", which matches no message.
		/// </summary>
		private static string SqlNumber(string value)
		{
			long number;
			long.TryParse(value, out number);
			return number.ToString();
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			string mySQL;
			MySqlDataReader MyDataReader;
		
			clsDatabaseStuff DatabaseStuff = new clsDatabaseStuff();

			// Runs only on the first request, so a button click's postback skips the query.
			if (IsPostBack==false)
			{
				//Get Message
				mySQL="SELECT User_Info.UserID,MessageID,Detail, Subject, MessageDate, User_Info.FName, User_Info.LName " +
                   "FROM   Content_BulletinBoard " +
                   "INNER JOIN User_Info ON Content_BulletinBoard.UserID = User_Info.UserID " +
					" WHERE MessageID = " + SqlNumber(this.Request["MessageID"]);
				MyDataReader=DatabaseStuff.FillDataReader(mySQL);
				if (MyDataReader.Read())
				{
					lblName.Text=HttpUtility.HtmlEncode(MyDataReader["FName"].ToString() + " " + MyDataReader["LName"].ToString());
					lblPostDate.Text=MyDataReader["MessageDate"].ToString();
					lblSubject.Text=HttpUtility.HtmlEncode(MyDataReader["Subject"].ToString());
					lblMessage.Text=HttpUtility.HtmlEncode(MyDataReader["Detail"].ToString());

					//Show Delete button only if the logged-in user posted this message
					if (MyDataReader["UserID"].ToString().ToUpper() ==this.Request["UserID"].ToString().ToUpper())
						cmdDelete.Visible=true;
					else
						cmdDelete.Visible=false;
				}
				else
					cmdDelete.Visible=false;

				MyDataReader.Close();
			}
		}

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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void cmdDelete_Click(object sender, System.EventArgs e)
		{
			//Delete Message
			string mySQL;

			clsDatabaseStuff DatabaseStuff = new clsDatabaseStuff();
			// Filtering on both MessageID and UserID deletes the row only when that user posted
			// it; if nothing matches, no row changes but the opener still reloads and the popup
			// still closes.
			mySQL="DELETE FROM Content_BulletinBoard WHERE MessageID = " + SqlNumber(this.Request["MessageID"]) +
				" AND UserID = '" + MySqlHelper.EscapeString(Convert.ToString(this.Request["UserID"])) + "'";
			DatabaseStuff.ExecuteSQL(mySQL);

			// The UserID is URL-encoded for the query string, then escaped to fit inside the
			// single-quoted JavaScript string.
			Page.Response.Write("<script>opener.parent.document.frames['fr_modBulletinBoard'].location.href='modBulletinBoard.aspx?userid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(Request["UserID"])) + "'</script>");
			Page.Response.Write("<script>window.close()</script>");
		}
		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			Page.Response.Write("<script>window.close()</script>");
		}
	}
}
