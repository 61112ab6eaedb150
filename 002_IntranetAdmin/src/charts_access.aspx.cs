/*
 * Lets an administrator mark one chart, chosen by the ID request value, as public or restricted,
 * and pick which users may see it. On the first request Page_Load reads the chart's name and
 * Restricted flag. It then loads all users except Administrator and Guest, joined with their
 * access and exclude rows for that chart. Before each new group it inserts a heading row, so the
 * grid lists users by group, and SetItem restyles those rows as they bind. cmdSave_Click writes
 * the flag, clears access when the chart is public, then inserts or deletes access rows by posted
 * row index, sizing its loop with the heading count kept in ViewState.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for charts_access.
	/// </summary>
	public class charts_access : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblReportName;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.RadioButton rdDepartment;
		protected System.Web.UI.WebControls.RadioButton rdFname;
		protected System.Web.UI.WebControls.RadioButton rdLname;
		protected System.Web.UI.WebControls.RadioButton rdPublic;
		protected System.Web.UI.WebControls.RadioButton rdRestricted;
		protected System.Web.UI.WebControls.DataGrid dg;
	
		/// <summary>
		/// Builds a quoted SQL string literal for the concatenated queries: backslashes are
		/// doubled, then single quotes are doubled, and null gives an empty literal. Example: a'b\c
		/// becomes 'a''b\\c'.
		/// </summary>
		private static string SqlText(string value)
		{
			if (value == null)
				return "''";
			return "'" + value.Replace("\\", "\\\\").Replace("'", "''") + "'";
		}

		private void Page_Load(object sender, System.EventArgs e)
{

		// Runs only on the first request; on a postback the grid and radio buttons come back from
		// view state, and cmdSave_Click reads the posted form values.
		if(!IsPostBack)
		{
			string sql = "";
			clsDatabaseStuff db=new clsDatabaseStuff();
			sql = "select ChartID,Restricted,ChartGroup,ChartName" +
				",Active FROM data_charts where ChartID = " + SqlText(Request["ID"]);
			MySql.Data.MySqlClient.MySqlDataReader dr = db.FillDataReader(sql);
			// The result of Read is not checked, so a chart row with this ID must exist for the
			// field reads below.
			dr.Read();
			lblReportName.Text = dr["ChartName"].ToString();

			string strRestricted = dr["Restricted"].ToString();
			dr.Close();
			
			// Only the exact value "Y" counts as restricted; any other value, including empty,
			// shows the chart as public and disables the grid.
			if(strRestricted == "Y")
			{
				rdRestricted.Checked = true;
				rdPublic.Checked = false;
				
				dg.Enabled = true;
				lblMessage.Text = "Chart is restricted, select employees from list below to grant access for this chart.";

			}
			else
			{
				rdRestricted.Checked = false;
				rdPublic.Checked = true;
				
				dg.Enabled = false;
				
				lblMessage.Text = "Chart is public, all employees will be abel to see this chart.";
			}


			// The left joins keep every user even with no access or exclude row; ReportIDHasAccess
			// is null for users without access. Ordering by GroupDesc keeps each group's users
			// together, which the heading loop depends on.
			sql="SELECT user_info.UserID As ID,user_charts_exclude.ChartID, user_group.GroupDesc," +
			"user_info.UserID, user_info.FName, " +         
			"user_info.LName, user_charts_exclude.ChartID AS ReportSelected, " +          
			"user_charts_access.ChartID AS ReportIDHasAccess " +
			" FROM    user_info LEFT OUTER JOIN " +         
			"user_charts_access ON user_info.UserID = user_charts_access.UserID " +
			" AND user_charts_access.ChartID = " + SqlText(Request["ID"]) + 
			" LEFT OUTER JOIN user_charts_exclude ON user_info.UserID = user_charts_exclude.UserID" +
            " AND user_charts_exclude.ChartID = " + SqlText(Request["ID"]) + 
			 " LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid WHERE user_info.fname not in('Administrator','Guest') ORDER BY GroupDesc,FName";

			DataSet ds;
			MySql.Data.MySqlClient.MySqlConnection mConnection;
			MySql.Data.MySqlClient.MySqlCommand mCommand;		
			MySql.Data.MySqlClient.MySqlDataAdapter mDataAdapter;
			ds = new DataSet();
						
			// Fill opens the closed connection itself and closes it again afterwards.
			mConnection = new MySql.Data.MySqlClient.MySqlConnection(@"Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
			mCommand = new MySql.Data.MySqlClient.MySqlCommand(sql, mConnection);
			mDataAdapter = new MySql.Data.MySqlClient.MySqlDataAdapter(mCommand);
			mDataAdapter.Fill(ds,"tmp");
			mConnection.Close(); 
			
			string szGroup="";
			string szGroupPrev="";
			int i=0;
			// Starts at 1 and grows by one per heading inserted, so it ends at headings plus one.
			int grpcntr=1;
			// The row count is read again on each pass because inserted headings make the table
			// longer.
			for(i=0;i<=ds.Tables[0].Rows.Count-1;i++)
			{
				szGroup=ds.Tables[0].Rows[i]["GroupDesc"].ToString();

				// The first row always gets a heading unless its group text is empty. Example:
				// groups A,A,B become H(A),A,A,H(B),B and grpcntr ends at 3.
				if (szGroup!=szGroupPrev)
				{
					szGroupPrev=szGroup;
					//insert row.
					DataRow myRow=ds.Tables[0].NewRow();
					myRow["GroupDesc"]=ds.Tables[0].Rows[i]["GroupDesc"].ToString() + "<font>&nbsp;</font>";
					// "SubHead" in Fname is the marker SetItem looks for in cell 1.
					myRow["Fname"]="SubHead";
					myRow["ChartID"]="9";
					// InsertAt pushes the current user to i+1. The extra increment plus the loop's
					// own increment move on past that user, who already matches szGroupPrev.
					ds.Tables[0].Rows.InsertAt(myRow,i);
					i++;
					grpcntr++;
				}
			}
			// Stored so the save postback, which does not rebuild the table, can size its loop.
			ViewState["grpcntr"]=grpcntr;
			dg.DataSource=ds;
			dg.DataBind();
			ds.Dispose();
		}
	}

		/// <summary>
		/// Called for each grid item. A heading row gets a grey background, and its bold group text
		/// from cell 0 is spread across three columns while the other cells are hidden. At least
		/// four cells are expected.
		/// </summary>
		public void SetItem(object sender,DataGridItemEventArgs e) 
		{
			if (e.Item.Cells[1].Text.Equals("SubHead")) 
			{
				e.Item.BackColor = System.Drawing.Color.FromName("#d2d2d2");
				e.Item.Cells[1].Text="<b>"+e.Item.Cells[0].Text +"</b><!--<a href=''>select all...</a>-->";
				e.Item.Cells[1].Height = Unit.Pixel(24);
				e.Item.Cells[1].Style.Add("border-bottom","1px solid black");
				e.Item.Cells[0].Visible=false;
				e.Item.Cells[1].Visible=true;
				e.Item.Cells[2].Visible=false;
				e.Item.Cells[3].Visible=false;
				e.Item.Cells[1].ColumnSpan=3;
			}
		}	
	
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
		
			// Returns to charts.aspx and passes the key, userid and vw values through unchanged.
			Response.Redirect("charts.aspx?key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"]);
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string sql = "";
			clsDatabaseStuff db=new clsDatabaseStuff();
			
			string strRestricted="";
			
			// Any state other than rdPublic being checked is saved as restricted.
			if(rdPublic.Checked==true)
				strRestricted = "N";
			else
				strRestricted = "Y";
			
			sql = "UPDATE data_charts SET Restricted = '" + strRestricted + "' WHERE ChartID =" + SqlText(Request["ID"]);

			db.ExecuteSQL(sql);

			// Making the chart public removes every user's access row for it. For a restricted
			// chart the existing rows stay, and only the changed rows below are written.
			if(strRestricted=="N")
			{
				sql = "DELETE FROM user_charts_access WHERE ChartID =" + SqlText(Request["ID"]);
				db.ExecuteSQL(sql);
			}


			sql = "select count(*) As Count FROM user_info ";
			
			MySql.Data.MySqlClient.MySqlDataReader dr;
			dr = db.FillDataReader(sql);
			dr.Read(); 
			// Upper bound for the posted row indexes: every user row, including the ones the grid
			// leaves out, plus grpcntr. Example: 10 users and 2 headings give 10+3, so indexes 0
			// to 12 are checked. Indexes with no posted fields are skipped.
			int intUsers = Convert.ToInt16(dr["Count"]) + Convert.ToUInt16(ViewState["grpcntr"]);
			dr.Close();
			
			// Fields are read by row index, and only rows whose hdnSetAccessChanged value is "Y"
			// are written.
			for(int i=0; i <= intUsers-1;i++)
				if(Request["hdnSetAccessChanged" + i] == "Y")
				{
					// An unchecked box is not posted, so any value other than "on" deletes the
					// access row.
					if(Request["SetAccess" + i] == "on")
						sql = "INSERT INTO user_charts_access(UserID,ChartID) VALUES(" + 
							SqlText(Request["hdnSetAccess" + i].ToString()) + "," + SqlText(Request["ID"]) + ")";
					else
						sql = "DELETE FROM user_charts_access WHERE ChartID = " + SqlText(Request["ID"]) +
							" AND UserID = " + SqlText(Request["hdnSetAccess" + i].ToString());

					// If one statement fails, the exception is ignored and the loop goes on with
					// the rest.
					try
					{
						db.ExecuteSQL(sql);
					}
					catch(Exception)
					{
					}
				}

			Response.Redirect("charts.aspx?key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"]);
		}
		
		/// <summary>
		/// A database null gives an empty string and any other value gives "checked". status itself
		/// must not be null.
		/// </summary>
		public string ShowHasAccess(object status)
		{
			if(status.Equals(System.DBNull.Value))
				return "";
			else
				return "checked";
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the handlers, Page_Load among them, are
		/// attached before Load fires.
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
			this.rdPublic.CheckedChanged += new System.EventHandler(this.rdPublic_CheckedChanged);
			this.rdRestricted.CheckedChanged += new System.EventHandler(this.rdRestricted_CheckedChanged);
			this.Load += new System.EventHandler(this.Page_Load);
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.rdDepartment.CheckedChanged += new System.EventHandler(this.rdDepartment_CheckedChanged);
			this.rdFname.CheckedChanged += new System.EventHandler(this.rdFname_CheckedChanged);
			this.rdLname.CheckedChanged += new System.EventHandler(this.rdLname_CheckedChanged);

		}
		#endregion

		/// <summary>
		/// Only switches off the grid and changes the message; the flag itself is stored by
		/// cmdSave_Click.
		/// </summary>
		private void rdPublic_CheckedChanged(object sender, System.EventArgs e)
		{
			dg.Enabled = false;
			lblMessage.Text = "Chart is public, all employees will be able to see this chart.";
		}

		/// <summary>
		/// Only switches on the grid and changes the message; the flag itself is stored by
		/// cmdSave_Click.
		/// </summary>
		private void rdRestricted_CheckedChanged(object sender, System.EventArgs e)
		{
			dg.Enabled = true;
			lblMessage.Text = "Chart is restricted, select employees from list below to grant access for this chart.";

		}

		/// <summary>
		/// Rebuilds the grid grouped by group with heading rows, as Page_Load does, and stores a
		/// fresh grpcntr.
		/// </summary>
		private void rdDepartment_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff db=new clsDatabaseStuff();
			MySql.Data.MySqlClient.MySqlDataReader dr;
			string sql="SELECT user_info.UserID As ID,user_charts_exclude.ChartID, user_group.GroupDesc," +
				"user_info.UserID, user_info.FName, " +         
				"user_info.LName, user_charts_exclude.ChartID AS ReportSelected, " +          
				"user_charts_access.ChartID AS ReportIDHasAccess " +
				" FROM    user_info LEFT OUTER JOIN " +         
				"user_charts_access ON user_info.UserID = user_charts_access.UserID " +
				" AND user_charts_access.ChartID = " + SqlText(Request["ID"]) + 
				" LEFT OUTER JOIN user_charts_exclude ON user_info.UserID = user_charts_exclude.UserID" +
				" AND user_charts_exclude.ChartID = " + SqlText(Request["ID"]) + 
				" LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid WHERE user_info.fname not in ('Administrator','Guest') ORDER BY GroupDesc,FName";

			DataSet ds;
			MySql.Data.MySqlClient.MySqlConnection mConnection;
			MySql.Data.MySqlClient.MySqlCommand mCommand;		
			MySql.Data.MySqlClient.MySqlDataAdapter mDataAdapter;
			ds = new DataSet();
			
			mConnection = new MySql.Data.MySqlClient.MySqlConnection(@"Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
			mCommand = new MySql.Data.MySqlClient.MySqlCommand(sql, mConnection);
			mDataAdapter = new MySql.Data.MySqlClient.MySqlDataAdapter(mCommand);
			mDataAdapter.Fill(ds,"tmp");
			mConnection.Close(); 
			
			string szGroup="";
			string szGroupPrev="";
			int i=0;
			int grpcntr=1;
			for(i=0;i<=ds.Tables[0].Rows.Count-1;i++)
			{
				szGroup=ds.Tables[0].Rows[i]["GroupDesc"].ToString();

				if (szGroup!=szGroupPrev)
				{
					szGroupPrev=szGroup;
					//insert row.
					DataRow myRow=ds.Tables[0].NewRow();
					myRow["GroupDesc"]=ds.Tables[0].Rows[i]["GroupDesc"].ToString() + "<font>&nbsp;</font>";
					myRow["Fname"]="SubHead";
					myRow["ChartID"]="9";
					ds.Tables[0].Rows.InsertAt(myRow,i);
					i++;
					grpcntr++;
				}
			}
			ViewState["grpcntr"]=grpcntr;
			dg.DataSource=ds;
			dg.DataBind();
			ds.Dispose();

		}

		/// <summary>
		/// Binds straight to a reader ordered by first then last name. No heading rows are added
		/// and grpcntr is not updated, so the last stored value stays in view state.
		/// </summary>
		private void rdFname_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff db=new clsDatabaseStuff();
			MySql.Data.MySqlClient.MySqlDataReader dr;
			string sql="SELECT user_info.UserID As ID,user_charts_exclude.ChartID, user_group.GroupDesc," +
				"user_info.UserID, user_info.FName, " +         
				"user_info.LName, user_charts_exclude.ChartID AS ReportSelected, " +          
				"user_charts_access.ChartID AS ReportIDHasAccess " +
				" FROM    user_info LEFT OUTER JOIN " +         
				"user_charts_access ON user_info.UserID = user_charts_access.UserID " +
				" AND user_charts_access.ChartID = " + SqlText(Request["ID"]) + 
				" LEFT OUTER JOIN user_charts_exclude ON user_info.UserID = user_charts_exclude.UserID" +
				" AND user_charts_exclude.ChartID = " + SqlText(Request["ID"]) + 
				" LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid WHERE user_info.fname not in ('Administrator','Guest') ORDER BY FName,LName";
			
			dr = db.FillDataReader(sql);

			dg.DataSource=dr;
			dg.DataBind();
			dr.Close();
		}

		/// <summary>
		/// Same as the first-name sort but ordered by last name then first name, again without
		/// headings or a new grpcntr.
		/// </summary>
		private void rdLname_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff db=new clsDatabaseStuff();
			MySql.Data.MySqlClient.MySqlDataReader dr;
			string sql="SELECT user_info.UserID As ID,user_charts_exclude.ChartID, user_group.GroupDesc," +
				"user_info.UserID, user_info.FName, " +         
				"user_info.LName, user_charts_exclude.ChartID AS ReportSelected, " +          
				"user_charts_access.ChartID AS ReportIDHasAccess " +
				" FROM    user_info LEFT OUTER JOIN " +         
				"user_charts_access ON user_info.UserID = user_charts_access.UserID " +
				" AND user_charts_access.ChartID = " + SqlText(Request["ID"]) + 
				" LEFT OUTER JOIN user_charts_exclude ON user_info.UserID = user_charts_exclude.UserID" +
				" AND user_charts_exclude.ChartID = " + SqlText(Request["ID"]) + 
				" LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid WHERE user_info.fname not in ('Administrator','Guest') ORDER BY LName,FName";
		
			dr = db.FillDataReader(sql);

			dg.DataSource=dr;
			dg.DataBind();
			dr.Close();
		}
	}
}
