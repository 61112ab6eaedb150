/*
 * Edits who may see one metric, named by the ID in the query string. The first load reads the
 * metric's Restricted flag into the Public and Restricted radio buttons. It then fills a grid of
 * users, joined with their access and exclusion rows for that metric and grouped by department
 * under inserted heading rows. Three sort radio buttons rebind the grid by department, first name
 * or last name. Saving writes the flag and then walks numbered form fields posted from the grid to
 * insert or delete per-user access rows. The row bound for that walk comes from the user count
 * plus the heading count kept in view state, and the save ends by returning to metrics.aspx.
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
	/// Summary description for metrics_access.
	/// </summary>
	public class metrics_access : System.Web.UI.Page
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
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// All setup runs only on the first request, so a postback such as Save sees the radio
			// buttons and grid as the user left them rather than reloaded from the database.
			if(!IsPostBack )
			{
				
				string strSQL="";

				clsDatabaseStuff	DataStuff = new clsDatabaseStuff();
			
				strSQL = "select MetricID,Restricted,MetricGroup,MetricDesc,Active FROM data_metrics where MetricID = '" + SqlText(Request["ID"]) + "'";
				MySql.Data.MySqlClient.MySqlDataReader MyDataReader = DataStuff.FillDataReader(strSQL);			
				// The columns are read from the first returned row, so the metric ID is expected
				// to exist.
				MyDataReader.Read();

				lblReportName.Text = MyDataReader["MetricDesc"].ToString();
				string strRestrcited = MyDataReader["Restricted"].ToString();
				MyDataReader.Close();
	
				// Only the exact value Y counts as restricted; N, empty or null shows the metric
				// as public and disables the grid.
				if (strRestrcited=="Y")
				{
					rdRestricted.Checked = true;
					rdPublic.Checked = false;
					dg.Enabled=true;
					lblMessage.Text="Metric is restricted, select employees from list below to grant access for this metric.";
				}
				else
				{
					rdRestricted.Checked = false;
					rdPublic.Checked = true;
					dg.Enabled=false;
					lblMessage.Text="Metric is public, all employees will be abel to see this metric.";
				}
								
				//This dataset will help be used for grouping users together by department
				strSQL="SELECT user_info.UserID As ID,user_metrics_exclude.MetricID, user_group.GroupDesc,user_info.UserID, user_info.FName, ";
				strSQL=strSQL + " user_info.LName, user_metrics_exclude.MetricID AS ReportSelected,  ";
				strSQL=strSQL + " user_metrics_access.MetricID AS ReportIDHasAccess ";
				// Returns every user except those with first name Administrator or Guest.
				// ReportIDHasAccess is non-null when an access row exists for this metric, and the
				// LEFT JOINs keep users who have no access, exclusion or group row.
				strSQL=strSQL + " FROM    user_info LEFT OUTER JOIN ";
				strSQL=strSQL + " user_metrics_access ON user_info.UserID = user_metrics_access.UserID ";
				strSQL=strSQL + " AND user_metrics_access.MetricID = '" + SqlText(Request["ID"]) + "'";
				strSQL=strSQL + " LEFT OUTER JOIN user_metrics_exclude ON user_info.UserID = user_metrics_exclude.UserID ";
				strSQL=strSQL + " AND user_metrics_exclude.MetricID = '" + SqlText(Request["ID"]) + "'";
				strSQL=strSQL + " LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid  Where user_info.fname not in ('Administrator','Guest') ORDER BY GroupDesc,FName";

				DataSet ds = new DataSet();

                MySql.Data.MySqlClient.MySqlConnection myConnection = new MySql.Data.MySqlClient.MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
                MySql.Data.MySqlClient.MySqlCommand myCommand = new MySql.Data.MySqlClient.MySqlCommand(strSQL,myConnection);
                MySql.Data.MySqlClient.MySqlDataAdapter myDataAdapter = new MySql.Data.MySqlClient.MySqlDataAdapter(myCommand);
                myDataAdapter.Fill(ds,"tmp");
                myConnection.Close();

                //group the dataset
                string strCurValue="";
                string strLastValue="";
                int intGrpCntr=1;

                DataRow MyRow;

                // Each change of GroupDesc in the sorted rows inserts a heading row in front, and
                // i steps over the row pushed down. intGrpCntr starts at 1 and gains one per
                // heading, so three departments leave 4 in view state.
                for (int i=0;i<=ds.Tables[0].Rows.Count-1;i++)
                {
                    strCurValue = ds.Tables[0].Rows[i]["GroupDesc"].ToString();
                    if (strCurValue != strLastValue)
                    {
                        strLastValue = strCurValue;

                        MyRow = ds.Tables[0].NewRow();
		                MyRow["GroupDesc"] = ds.Tables[0].Rows[i]["GroupDesc"].ToString() + "<font>&nbsp;</font>";
                        // Fname carries the marker that SetItem checks in the second cell.
                        MyRow["Fname"] = "SubHead";
                        MyRow["MetricID"] = "9";
                        ds.Tables[0].Rows.InsertAt(MyRow,i);
                        i=i+1;
                        intGrpCntr=intGrpCntr+1;

                    }
                }

                //do this once so we can keep track of the # of rowns in the datagrid
                this.ViewState["grpcntr"] = intGrpCntr;


                this.dg.DataSource = ds;
	            dg.DataBind();
                ds.Dispose();   
            }
            
				
		}

		// escapes a value for use inside a quoted SQL literal
		private static string SqlText(string value)
		{
			if (value == null)
				return "";
			return MySql.Data.MySqlClient.MySqlHelper.EscapeString(value);
		}

		public void SetItem(object sender, DataGridItemEventArgs e)
		{
			// Heading rows are recognised by the marker in the second cell. The department label
			// from the first cell is moved into it in bold, the other three cells are hidden, and
			// the second cell spans three columns, so each row needs at least four cells. Grids
			// bound by the name sorts contain no heading rows, because those handlers insert none.
			if (e.Item.Cells[1].Text.Equals("SubHead")) 
			{
				e.Item.BackColor = Color.FromName("#d2d2d2");
				e.Item.Cells[1].Text="<b>" + e.Item.Cells[0].Text + "</b><!--<a href=''>select all...</a>-->";
				e.Item.Cells[1].Height = 24;
				e.Item.Cells[1].Style.Add("border-bottom","1px solid black");
				e.Item.Cells[0].Visible = false;
				e.Item.Cells[1].Visible = true;
				e.Item.Cells[2].Visible = false;
				e.Item.Cells[3].Visible = false;
				e.Item.Cells[1].ColumnSpan = 3;
			} 

		}

		/// <summary>
		/// Leaves without saving and passes the incoming UserID back.
		/// </summary>
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("metrics.aspx?userid=" + Request["UserID"]);
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string strSQL="";
	
			clsDatabaseStuff DataStuff = new clsDatabaseStuff();
	
			//Update the restrcited field.

			MySql.Data.MySqlClient.MySqlDataReader MyDataReader;

			string restricted="";
			// Any state other than Public checked counts as restricted, including neither button
			// being checked.
			if (rdPublic.Checked)
				restricted="N";
			else
				restricted="Y";

			strSQL="UPDATE data_metrics SET Restricted = '" + restricted + "' WHERE MetricID = '" + SqlText(Request["ID"]) + "'";
			DataStuff.ExecuteSQL(strSQL);

			// Making the metric public removes every access row for it. This runs before the loop
			// below, so checkboxes posted as changed and ticked are still inserted afterwards.
			if (restricted=="N")
			{
				strSQL="DELETE FROM user_metrics_access WHERE MetricID = '" + SqlText(Request["ID"]) + "'";
				DataStuff.ExecuteSQL(strSQL);
			}

			//This block gets the total number of rows in the grid for the for that fallows
			strSQL="select count(*) As Count FROM user_info ";
			MyDataReader = DataStuff.FillDataReader(strSQL);			
			MyDataReader.Read();

			// The bound is the count of all user_info rows, Administrator and Guest included, plus
			// grpcntr, which is one more than the heading count. With 12 users, two of them
			// Administrator and Guest, and the other ten in 3 departments, grpcntr is 4 and the
			// grid has 13 rows. The loop then tries indices 0 to 15, and indices with no posted
			// fields do nothing. A missing grpcntr converts to 0, and more than 32767 users makes
			// ToInt16 throw. After a name sort, grpcntr keeps the value from the last grouped
			// bind.
			int intRows =  System.Convert.ToInt16(MyDataReader["Count"]) + System.Convert.ToUInt16(this.ViewState["grpcntr"]);

            
			MyDataReader.Close();
//process the radiobutton array from the grid
			for (int intRow=0;intRow<=intRows-1;intRow++)
			{
				
				// Only indices whose hidden changed flag posted Y are touched. A ticked checkbox
				// posts on and a clear one posts nothing, so a missing value leads to a delete.
				// The hidden user id field for that index must then be present, since ToString is
				// called on it.
				if (Request["hdnSetAccessChanged" + intRow]=="Y")
				{
					if (Request["SetAccess" + intRow]=="on")
					{
						strSQL="INSERT INTO user_metrics_access(UserID,MetricID) VALUES('" + SqlText(Request["hdnSetAccess" + intRow].ToString()) + "','" + SqlText(Request["ID"]) + "')";
					}
					else
					{
						strSQL="DELETE FROM user_metrics_access WHERE MetricID = '" + SqlText(Request["ID"]) + "' AND UserID = '" + SqlText(Request["hdnSetAccess" + intRow].ToString()) + "'";
					}

				
					// A failing statement for one user is ignored, so the remaining rows are still
					// processed.
					try
					{
						DataStuff.ExecuteSQL(strSQL);
					}
					catch (Exception err)
					{

					}

				}
				
			}
			

			Response.Redirect("metrics.aspx?userid=" + Request["UserID"]);	

		}


		/// <summary>
		/// Returns the text checked for any non-DBNull value, such as ReportIDHasAccess from a
		/// matching access row, and an empty string for DBNull. status must not be a C# null, since
		/// Equals is called on it.
		/// </summary>
		public string ShowHasAccess(object status)
		{
			if (status.Equals(System.DBNull.Value))
				return "";
			else
				return "checked";
		}


	

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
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
		/// These two handlers only change the grid's enabled state and the message; nothing is
		/// stored until cmdSave runs.
		/// </summary>
		private void rdPublic_CheckedChanged(object sender, System.EventArgs e)
		{
			dg.Enabled=false;
			lblMessage.Text="Metric is public, all employees will be able to see this indicator.";
		}

		private void rdRestricted_CheckedChanged(object sender, System.EventArgs e)
		{
           dg.Enabled=true;
			lblMessage.Text="Metric is restricted, select employees from list below to grant access for this indicator.";
		}

		/// <summary>
		/// Rebuilds the department-grouped grid with the same query and heading rows as the first
		/// load, and stores a fresh grpcntr for cmdSave to use.
		/// </summary>
		private void rdDepartment_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff DataStuff = new clsDatabaseStuff();		
		
			string strSQL="SELECT user_info.UserID As ID,user_metrics_exclude.MetricID, user_group.GroupDesc,user_info.UserID, user_info.FName, ";
			strSQL=strSQL + " user_info.LName, user_metrics_exclude.MetricID AS ReportSelected,  ";
			strSQL=strSQL + " user_metrics_access.MetricID AS ReportIDHasAccess ";
			strSQL=strSQL + " FROM    user_info LEFT OUTER JOIN ";
			strSQL=strSQL + " user_metrics_access ON user_info.UserID = user_metrics_access.UserID ";
			strSQL=strSQL + " AND user_metrics_access.MetricID = '" + SqlText(Request["ID"]) + "'";
			strSQL=strSQL + " LEFT OUTER JOIN user_metrics_exclude ON user_info.UserID = user_metrics_exclude.UserID ";
			strSQL=strSQL + " AND user_metrics_exclude.MetricID = '" + SqlText(Request["ID"]) + "'";
			strSQL=strSQL + " LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid WHERE user_info.fname not in ('Administrator','Guest') ORDER BY GroupDesc,FName";
            
            DataSet ds = new DataSet();

            MySql.Data.MySqlClient.MySqlConnection myConnection = new MySql.Data.MySqlClient.MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
            MySql.Data.MySqlClient.MySqlCommand myCommand = new MySql.Data.MySqlClient.MySqlCommand(strSQL,myConnection);
            MySql.Data.MySqlClient.MySqlDataAdapter myDataAdapter = new MySql.Data.MySqlClient.MySqlDataAdapter(myCommand);
            myDataAdapter.Fill(ds,"tmp");
            myConnection.Close();

            //group the dataset
            string strCurValue="";
            string strLastValue="";
            int intGrpCntr=1;

            DataRow MyRow;

            for (int i=0;i<=ds.Tables[0].Rows.Count-1;i++)
            {
                strCurValue = ds.Tables[0].Rows[i]["GroupDesc"].ToString();

                if (strCurValue != strLastValue)
                {
                    strLastValue = strCurValue;

                    MyRow = ds.Tables[0].NewRow();
                    MyRow["GroupDesc"] = ds.Tables[0].Rows[i]["GroupDesc"].ToString() + "<font>&nbsp;</font>";
                    MyRow["Fname"] = "SubHead";
                    MyRow["MetricID"] = "9";
                    ds.Tables[0].Rows.InsertAt(MyRow,i);
                    i=i+1;
                    intGrpCntr=intGrpCntr+1;

                }
            }

            //do this once so we can keep track of the # of rowns in the datagrid
            this.ViewState["grpcntr"] = intGrpCntr;

            this.dg.DataSource = ds;
            dg.DataBind();
            ds.Dispose();   


		}

		/// <summary>
		/// Binds the reader straight to the grid, sorted by first then last name, with no heading
		/// rows and no change to grpcntr. The reader is closed only after DataBind has consumed it.
		/// </summary>
		private void rdFname_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff DataStuff = new clsDatabaseStuff();		
		
			string strSQL="SELECT user_info.UserID As ID,user_metrics_exclude.MetricID, user_group.GroupDesc,user_info.UserID, user_info.FName, ";
			strSQL=strSQL + " user_info.LName, user_metrics_exclude.MetricID AS ReportSelected,  ";
			strSQL=strSQL + " user_metrics_access.MetricID AS ReportIDHasAccess ";
			strSQL=strSQL + " FROM    user_info LEFT OUTER JOIN ";
			strSQL=strSQL + " user_metrics_access ON user_info.UserID = user_metrics_access.UserID ";
			strSQL=strSQL + " AND user_metrics_access.MetricID = '" + SqlText(Request["ID"]) + "'";
			strSQL=strSQL + " LEFT OUTER JOIN user_metrics_exclude ON user_info.UserID = user_metrics_exclude.UserID ";
			strSQL=strSQL + " AND user_metrics_exclude.MetricID = '" + SqlText(Request["ID"]) + "'";
			strSQL=strSQL + " LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid WHERE user_info.fname not in ('Administrator','Guest') ORDER BY FName,LName";				
			
			MySql.Data.MySqlClient.MySqlDataReader MyDataReader = DataStuff.FillDataReader(strSQL);			
	
			dg.DataSource=MyDataReader;
			dg.DataBind();
		
			MyDataReader.Close();
			
		}

		/// <summary>
		/// Works like the first-name sort but orders by last name, then first name.
		/// </summary>
		private void rdLname_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff DataStuff = new clsDatabaseStuff();		
		
			string strSQL="SELECT user_info.UserID As ID,user_metrics_exclude.MetricID, user_group.GroupDesc,user_info.UserID, user_info.FName, ";
			strSQL=strSQL + " user_info.LName, user_metrics_exclude.MetricID AS ReportSelected,  ";
			strSQL=strSQL + " user_metrics_access.MetricID AS ReportIDHasAccess ";
			strSQL=strSQL + " FROM    user_info LEFT OUTER JOIN ";
			strSQL=strSQL + " user_metrics_access ON user_info.UserID = user_metrics_access.UserID ";
			strSQL=strSQL + " AND user_metrics_access.MetricID = '" + SqlText(Request["ID"]) + "'";
			strSQL=strSQL + " LEFT OUTER JOIN user_metrics_exclude ON user_info.UserID = user_metrics_exclude.UserID ";
			strSQL=strSQL + " AND user_metrics_exclude.MetricID = '" + SqlText(Request["ID"]) + "'";
			strSQL=strSQL + " LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid WHERE user_info.fname not in ('Administrator','Guest') ORDER BY LName,FName";				
			
			MySql.Data.MySqlClient.MySqlDataReader MyDataReader = DataStuff.FillDataReader(strSQL);			
	
			dg.DataSource=MyDataReader;
			dg.DataBind();
		
			MyDataReader.Close();			
		}
	}
}
