/*
 * Lets an administrator mark one report, picked by the ID query value, as public or restricted,
 * and choose which users may see it. On the first request Page_Load reads the report's Restricted
 * flag, binds a grid of users marked by whether they already have access, and inserts a header row
 * before each user group. SetItem restyles those header rows as the grid renders. The header count
 * plus one is kept in ViewState so cmdSave_Click can bound its scan of the indexed form fields
 * posted back. The radio handlers either toggle the grid or rebind it in another order, and Save
 * and Cancel both redirect to reports.aspx carrying the userid value.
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
using MySql.Data.MySqlClient;

namespace IntranetAdmin
{
	public class reports_access : System.Web.UI.Page
	{
		#region Controls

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

		#endregion
		
		#region Body

		/// <summary>
		/// Parsed from the ID request value on every read; a missing or non-numeric value leaves id
		/// at 0, so the queries then look for report 0.
		/// </summary>
		private int RequestedReportID
		{
			get
			{
				int id;
				int.TryParse(Request["ID"], out id);
				return id;
			}
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Runs only on the first request; on postbacks the grid comes back from view state and
			// the radio or button handlers run instead.
			if(!IsPostBack)
			{
				string strSQL = "";
				clsDatabaseStuff objGeneric = new clsDatabaseStuff();
				strSQL = "select ReportID,Restricted,ReportGroup,ReportName,Active,LastUpdated FROM data_reports where ReportID = " + RequestedReportID;
				MySqlDataReader thisDataReader = objGeneric.FillDataReader(strSQL);
				thisDataReader.Read();
				lblReportName.Text = thisDataReader["ReportName"].ToString();
				string restricted = thisDataReader["Restricted"].ToString();
				thisDataReader.Close();
				// Only the exact text Y counts as restricted; any other value, including empty,
				// shows the report as public and disables the grid.
				if (restricted == "Y")
				{
					rdRestricted.Checked = true;
					rdPublic.Checked = false;
					dg.Enabled = true;
					lblMessage.Text = "* Report is restricted, select employees from list below to grant access for this report.";
				}
				else
				{
					rdRestricted.Checked = false;
					rdPublic.Checked = true;
					dg.Enabled = false;
					lblMessage.Text = "* Report is public, all employees will be abel to see this report.";
				}
				DataSet myDataSet= new DataSet();
				MySqlConnection myDatabaseConnection;			
				myDatabaseConnection = new MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");			
				MySqlCommand myCommand;
				// Left joins keep users who have no access or exclude row for this report, and
				// ReportIDHasAccess is null for them. Ordering by GroupDesc keeps each group's
				// users together, which the header loop below relies on.
				strSQL= "SELECT user_info.UserID As ID,user_reports_exclude.ReportID, user_group.GroupDesc,user_info.UserID, user_info.FName,          user_info.LName, user_reports_exclude.ReportID AS ReportSelected,           user_reports_access.ReportID AS ReportIDHasAccess  FROM    user_info LEFT OUTER JOIN          user_reports_access ON user_info.UserID = user_reports_access.UserID  AND user_reports_access.ReportID = " + RequestedReportID + " LEFT OUTER JOIN user_reports_exclude ON user_info.UserID = user_reports_exclude.UserID  AND user_reports_exclude.ReportID = " + RequestedReportID + " LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid WHERE user_info.fname not in('Administrator','Guest') ORDER BY GroupDesc,FName";
				myCommand = new MySqlCommand(strSQL, myDatabaseConnection);			
				MySqlDataAdapter myAdapter= new MySqlDataAdapter(myCommand);	
				myAdapter.Fill(myDataSet,"tmp");
				myDatabaseConnection.Close();

				// add header for each group
				string row1 = "";
				string row2 = "";
				int x=0;
				int grpcntr=1;
				// Compares each GroupDesc with the previous one. For groups A, A, B: at x=0 a
				// header is inserted and x moves to 1 (the first A), x=2 is the second A, and at
				// x=3 B's header is inserted and x moves to 4. That leaves five rows and grpcntr
				// 3. Because row2 starts empty, a first group whose GroupDesc is empty gets no
				// header.
				for (x=0; x<=myDataSet.Tables[0].Rows.Count-1; x++)
				{
					row1 = myDataSet.Tables[0].Rows[x]["GroupDesc"].ToString();
					if (row1 != row2)
					{
						row2 = row1;
						
						DataRow drNew = myDataSet.Tables[0].NewRow();
						drNew["GroupDesc"] = myDataSet.Tables[0].Rows[x]["GroupDesc"].ToString() + "<font>&nbsp;</font>";						
						// SetItem recognises header rows by this text in the item's second cell.
						drNew["Fname"] = "SubHead";
						drNew["ReportID"] = "9";
						// Insert the header row before the group's first row.
						myDataSet.Tables[0].Rows.InsertAt(drNew, x);	
						// The insert pushed the group's first row to x+1, and that row already
						// matches row2; this step and the loop increment move past it.
						x=x+1;
						grpcntr=grpcntr+1;
					}
				}
				// Number of groups plus one; cmdSave_Click adds it to the user count to size its
				// loop over posted row indexes.
				this.ViewState["grpcntr"] = grpcntr;
				dg.DataSource = myDataSet;
				dg.DataBind();
				myDataSet.Dispose();
			}
		}

		/// <summary>
		/// For header rows, moves the group text from cell 0 into cell 1, spans it across three
		/// columns and hides the other cells so the row reads as one band. User rows are left as
		/// bound.
		/// </summary>
		public void SetItem(object sender, DataGridItemEventArgs e) 
		{
			if (e.Item.Cells[1].Text.Equals("SubHead"))
			{
				e.Item.BackColor = System.Drawing.Color.FromName("#d2d2d2"); // background
				e.Item.Cells[1].Text = "<b>" + e.Item.Cells[0].Text + "</b><!--<a href=''>select all...</a>-->"; // move group desc from col 0 to col 1
				e.Item.Cells[1].Height = new Unit(24); // heigth of subhead row
				e.Item.Cells[1].Style.Add("border-bottom","1px solid black"); // border below subhead row
				e.Item.Cells[0].Visible = false; // hide col 0	
				e.Item.Cells[1].Visible = true; // display col 1
				e.Item.Cells[2].Visible = false; // hide col 2	
				e.Item.Cells[3].Visible = false; // hide col 3	
				e.Item.Cells[1].ColumnSpan =3; // span 3 columns for group desc
			}		
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// Returns to the list, passing on the userid value this page received.
			Response.Redirect ("reports.aspx?userid=" + Request["userid"]);
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string strSQL ="";
			clsDatabaseStuff objGeneric = new clsDatabaseStuff();

			// save restricted option
			MySqlDataReader thisDataReader;
			string intRestrictedValue = "";
			// Public stores N and anything else stores Y, matching the Y test in Page_Load.
			if (rdPublic.Checked)
				intRestrictedValue="N";
			else
				intRestrictedValue = "Y";

			strSQL= "UPDATE data_reports SET Restricted = '" + intRestrictedValue +"' WHERE ReportID =" + RequestedReportID;
			objGeneric.ExecuteSQL(strSQL);
			// Making a report public drops all its per-user grants, so restricting it again starts
			// from an empty list.
			if (intRestrictedValue == "N")
			{
				strSQL = "DELETE FROM user_reports_access WHERE ReportID =" + RequestedReportID;
				objGeneric.ExecuteSQL(strSQL);
			}

			// get total user row count
			strSQL = "select count(*) As Count FROM user_info ";
			thisDataReader = objGeneric.FillDataReader(strSQL);
			thisDataReader.Read();
			// Upper bound on row indexes: every user_info row, including names the grid leaves
			// out, plus the grpcntr stored by the last grouped bind, to cover header rows. For
			// example, 40 users and grpcntr 4 make the loop check indexes 0 to 43; indexes with no
			// posted fields fail the Y test.
			int rowcount = Convert.ToInt16(thisDataReader["Count"]) + Convert.ToUInt16(this.ViewState["grpcntr"]) ;
			thisDataReader.Close();

			for (int intRow = 0;intRow <= rowcount-1;intRow++)
			{					
				// Only rows flagged as changed are written. SetAccess is on when that row's box
				// was ticked, and hdnSetAccess carries that row's UserID.
				if (Request["hdnSetAccessChanged" + intRow]=="Y")
				{
					// add report access
					if (Request["SetAccess" + intRow]=="on")
					{
						strSQL= "INSERT INTO user_reports_access(UserID,ReportID) VALUES('" + MySqlHelper.EscapeString(Request["hdnSetAccess" + intRow].ToString()) + "'," + RequestedReportID + ")";
					}
					// remove report access
					else	
					{
						strSQL= "DELETE FROM user_reports_access WHERE ReportID = " + RequestedReportID + " AND UserID = '" + MySqlHelper.EscapeString(Request["hdnSetAccess" + intRow].ToString())+ "'";
					}
					// An exception on one row is ignored, so the remaining rows are still
					// processed.
					try { objGeneric.ExecuteSQL(strSQL); }
					catch (Exception) {}
				}
			}                
			Response.Redirect ("reports.aspx?userid=" + Request["userid"]);
		}

		/// <summary>
		/// Returns checked for any non-null value and empty text for DBNull. For example, a null
		/// ReportIDHasAccess from the left join yields empty text.
		/// </summary>
		public string ShowHasAccess(object status)
		{
			if (status.Equals(System.DBNull.Value))
				return "";
			else 
				return "checked";
		}

		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the handlers are attached before
			// Load and the control events fire.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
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

		#region Radio buttons

		/// <summary>
		/// Only toggles the grid and the message; nothing is stored until Save.
		/// </summary>
		private void rdPublic_CheckedChanged(object sender, System.EventArgs e)
		{
			dg.Enabled = false;
			lblMessage.Text = "Report is public, all employees will be able to see this report.";
		}

		private void rdRestricted_CheckedChanged(object sender, System.EventArgs e)
		{
			dg.Enabled = true;
			lblMessage.Text = "* Report is restricted, select employees from list below to grant access for this report.";
		}
		
		/// <summary>
		/// Rebinds the users ordered by group, with the same header-row insertion as Page_Load, and
		/// refreshes grpcntr in ViewState.
		/// </summary>
		private void rdDepartment_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff objGeneric = new clsDatabaseStuff();

			string strSQL= "SELECT user_info.UserID As ID,user_reports_exclude.ReportID, user_group.GroupDesc,user_info.UserID, user_info.FName,          user_info.LName, user_reports_exclude.ReportID AS ReportSelected,           user_reports_access.ReportID AS ReportIDHasAccess  FROM    user_info LEFT OUTER JOIN          user_reports_access ON user_info.UserID = user_reports_access.UserID  AND user_reports_access.ReportID = " + RequestedReportID + " LEFT OUTER JOIN user_reports_exclude ON user_info.UserID = user_reports_exclude.UserID  AND user_reports_exclude.ReportID = " + RequestedReportID + " LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid WHERE user_info.fname not in ('Administrator','Guest')   ORDER BY GroupDesc,FName";					

			DataSet myDataSet= new DataSet();
			MySqlConnection myDatabaseConnection;			
			myDatabaseConnection = new MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");			
			MySqlCommand myCommand;
			
			myCommand = new MySqlCommand(strSQL, myDatabaseConnection);			
			MySqlDataAdapter myAdapter= new MySqlDataAdapter(myCommand);		
			myAdapter.Fill(myDataSet,"tmp");
			myDatabaseConnection.Close();

			// add header for each group
			string row1 = "";
			string row2 = "";
			int x=0;
			int grpcntr=1;
			for (x=0; x<=myDataSet.Tables[0].Rows.Count-1; x++)
			{
				row1 = myDataSet.Tables[0].Rows[x]["GroupDesc"].ToString();
				if (row1 != row2)
				{
					row2 = row1;
						
					DataRow drNew = myDataSet.Tables[0].NewRow();
					drNew["GroupDesc"] = myDataSet.Tables[0].Rows[x]["GroupDesc"].ToString() + "<font>&nbsp;</font>";						
					drNew["Fname"] = "SubHead";
					drNew["ReportID"] = "9";
					// Insert the header row before the group's first row.
					myDataSet.Tables[0].Rows.InsertAt(drNew, x);	
					x=x+1;
					grpcntr=grpcntr+1;
				}
			}
			this.ViewState["grpcntr"] = grpcntr;
			dg.DataSource = myDataSet;
			dg.DataBind();
			myDataSet.Dispose();
		}
		
		/// <summary>
		/// Binds the reader directly, ordered by first and then last name. No header rows are
		/// inserted, and the grpcntr from the last grouped bind stays in ViewState for
		/// cmdSave_Click.
		/// </summary>
		private void rdFname_CheckedChanged(object sender, System.EventArgs e)
		{		
			clsDatabaseStuff objGeneric = new clsDatabaseStuff();
			string strSQL= "SELECT user_info.UserID As ID,user_reports_exclude.ReportID, user_group.GroupDesc,user_info.UserID, user_info.FName,          user_info.LName, user_reports_exclude.ReportID AS ReportSelected,           user_reports_access.ReportID AS ReportIDHasAccess  FROM    user_info LEFT OUTER JOIN          user_reports_access ON user_info.UserID = user_reports_access.UserID  AND user_reports_access.ReportID = " + RequestedReportID + " LEFT OUTER JOIN user_reports_exclude ON user_info.UserID = user_reports_exclude.UserID  AND user_reports_exclude.ReportID = " + RequestedReportID + " LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid WHERE user_info.fname not in ('Administrator','Guest')  ORDER BY FName,LName";			
			MySqlDataReader myDR = objGeneric.FillDataReader(strSQL);
			dg.DataSource = myDR;
			dg.DataBind();
			myDR.Close();
		}
		
		/// <summary>
		/// Same as the first-name sort, but ordered by last name and then first name.
		/// </summary>
		private void rdLname_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff objGeneric = new clsDatabaseStuff();
			string strSQL= "SELECT user_info.UserID As ID,user_reports_exclude.ReportID, user_group.GroupDesc,user_info.UserID, user_info.FName,          user_info.LName, user_reports_exclude.ReportID AS ReportSelected,           user_reports_access.ReportID AS ReportIDHasAccess  FROM    user_info LEFT OUTER JOIN          user_reports_access ON user_info.UserID = user_reports_access.UserID  AND user_reports_access.ReportID = " + RequestedReportID + " LEFT OUTER JOIN user_reports_exclude ON user_info.UserID = user_reports_exclude.UserID  AND user_reports_exclude.ReportID = " + RequestedReportID + " LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid WHERE user_info.fname not in ('Administrator','Guest')  ORDER BY LName,FName";			
			MySqlDataReader myDR = objGeneric.FillDataReader(strSQL);
			dg.DataSource = myDR;
			dg.DataBind();
			myDR.Close();
		}

		#endregion

	}
}
