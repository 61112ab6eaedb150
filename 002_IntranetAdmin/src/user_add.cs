/*
 * Lets an administrator add an intranet user. On first load the page fills the group list from
 * User_Group and sends the visitor to license.aspx when one more user would exceed the licensed
 * count. Saving inserts the user_info row, copies the admin account's portal layout to the new
 * user, then returns to users_groups.aspx. Cancel and the new-group button only redirect.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;


namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for user_add.
	/// </summary>
	public class user_add : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.CheckBox chkActive;
		protected System.Web.UI.WebControls.TextBox txtUserID;
		protected System.Web.UI.WebControls.TextBox txtFName;
		protected System.Web.UI.WebControls.TextBox txtLName;
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.TextBox txtPhone;
		protected System.Web.UI.WebControls.DropDownList lstDepartment;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.Button cmdNewGroup;
		protected System.Web.UI.WebControls.Button cmdCancel;

		private void Page_Load(object sender, System.EventArgs e)
		{
			clsDatabaseStuff db=new clsDatabaseStuff();
			if(!IsPostBack)
			{
				MySqlDataReader dr;

				string sqlstat="";
				dr=db.FillDataReader("SELECT GroupID,GroupDesc   FROM User_Group");
				this.lstDepartment.DataSource=dr;
				this.lstDepartment.DataTextField="GroupDesc";
				this.lstDepartment.DataValueField="GroupID";
				this.lstDepartment.DataBind();
				// A blank first entry lets the group be left unset; cmdSave_Click maps that blank
				// to GroupID 0.
				this.lstDepartment.Items.Insert(0,"");
				dr.Close();

				sqlstat="SELECT LKey FROM intranet";
				dr=db.FillDataReader(sqlstat);
				// Only the first intranet row is read, and its LKey is taken as the licensed
				// maximum number of users.
				dr.Read();
				string lKey = dr["LKey"].ToString();
				int  maxUsers= Convert.ToInt32(lKey);
				dr.Close();

				// Admin and guest are left out of the count, so those two accounts never use up a
				// licence.
				sqlstat="SELECT Count(*) As Cnt FROM User_Info WHERE UserID != 'Admin' AND UserID != 'guest' ";
				dr=db.FillDataReader(sqlstat);
				dr.Read();
				int iUserCount =  Convert.ToInt16(dr["Cnt"]);
				dr.Close();
				// Example: with a limit of 10 and 10 counted users, 10 + 1 > 10 redirects; with 9
				// counted users, 10 is allowed.
				if(iUserCount +1>maxUsers)
				{
					Response.Redirect("license.aspx");
				};
			};
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			cmdNewGroup.Click+=new EventHandler(cmdNewGroup_Click);
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			cmdNewGroup.Click +=  new System.EventHandler(this.cmdNewGroup_Click);
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("users_groups.aspx");
		}

		private void cmdNewGroup_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("users_groups.aspx?show=groups");
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			clsDatabaseStuff db=new clsDatabaseStuff();
			string sqlstat="";
			// cde holds a single double-quote character, which is stripped from the user ID below.
			string cde=@"" + (char)34;
			int iGroupID;
			if(this.lstDepartment.SelectedItem.Text=="") 
			{
				iGroupID = 0;
			}			
			else
			{
				// The value is the GroupID that Page_Load bound as DataValueField.
				iGroupID = Convert.ToInt16(this.lstDepartment.SelectedItem.Value);
			};
			// Strips the listed punctuation, double quotes, carets and commas, and turns each
			// backslash into 999. Apostrophes are first doubled and then all removed, so o'neil\x
			// becomes oneil999x. The other fields are escaped with MySqlHelper instead.
			string sUser=Regex.Replace(this.txtUserID.Text,@"[`]|[~]|[!]|[@]|[#]|[$]|[%]|[&]|[*]|[(]|[)]|[+]|[=]|[{]|[}]|[[]|[]]|[|]|[:]|[;]|[<]|[>]|[!]|[?]|[/]","").Replace("'","''").Replace(cde,"").Replace("^","").Replace(",","").Replace("\\","999").Replace("'","");

			sqlstat = "INSERT INTO user_info(UserID,FName,LName,Title,Email,Phone,GroupID,Active) VALUES('" + sUser
				+ "','" + MySqlHelper.EscapeString(this.txtFName.Text) 
				+ "','" + MySqlHelper.EscapeString(this.txtLName.Text) 
				+ "','" + MySqlHelper.EscapeString(this.txtTitle.Text) 
				+ "','" + MySqlHelper.EscapeString(this.txtEmail.Text) 
				+ "','" + MySqlHelper.EscapeString(this.txtPhone.Text) 
				+ "'," + iGroupID + ",'" + (this.chkActive.Checked ? "Y" : "N") + "')";
			// The user row is inserted before the portal copy below.
			db.ExecuteSQL(sqlstat);

			// Copies each of the admin's user_portals rows to the new user, skipping any portal
			// IDs the user already has.
			sqlstat="insert into user_portals(UserID,viewid,portalid,x,y,width,height,portalname) select '" + sUser + "',viewid,portalid,x,y,width,height,portalname from user_portals where userid = 'admin' and portalid not in(select portalid from user_portals where userid='" + sUser + "')";
			db.ExecuteSQL(sqlstat);
			
			Response.Redirect("users_groups.aspx");		
		}
	}
}
