/*
 * Shows and edits who may see one KPI, chosen by the ID request value. On first load it reads the
 * KPI's name and Restricted flag to set the public or restricted radio buttons. It then loads the
 * users other than those named Administrator or Guest, with their access rows for that KPI, and
 * inserts a heading row before each new group. After binding, the heading count is kept in
 * ViewState. On save the flag is written back, and numbered hidden form fields decide which access
 * rows to insert or delete. Cancel and Save both return to kpi.aspx carrying Key, userid and vw.
 */
namespace IntranetAdmin{
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

		public class kpi_access : System.Web.UI.Page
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

			/// <summary>
			/// SetItem indexes Cells[0] to Cells[3], so the grid needs at least four columns.
			/// </summary>
			protected System.Web.UI.WebControls.DataGrid dg;

			// Numeric KPI id from the request, safe to place in SQL
			private string SqlId()
			{
				long id;
				// A missing or non-numeric ID yields "0", so every query then looks for KPIID 0;
				// "42x" gives "0", while "007" comes back as "7".
				if (long.TryParse(Request["ID"], out id))
					return id.ToString();
				return "0";
			}

			// Escapes a value for use inside a quoted SQL literal
			private static string SqlText(string value)
			{
				if (value == null)
					return "";
				// Backslashes and single quotes are doubled, so O'Brien becomes O''Brien and a\b
				// becomes a\\b; null becomes an empty string.
				return value.Replace("\\", "\\\\").Replace("'", "''");
			}

			private void Page_Load(object sender, System.EventArgs e)
			{
				// Put user code to initialize the page here
				if(!IsPostBack)
				{
					string		strSQL="";
					clsDatabaseStuff db = new clsDatabaseStuff();
					
					// Screen Title					
					strSQL = "select KPIID,KPIName,Restricted,KPIGroup,Active FROM data_kpi where KPIID = " + SqlId();
					MySql.Data.MySqlClient.MySqlDataReader myReader = db.FillDataReader(strSQL);

					// A KPI row must exist for this ID; with no row, reading KPIName from the
					// reader throws.
					myReader.Read();
					lblReportName.Text= myReader["KPIName"].ToString();
					string strRestricted=myReader["Restricted"].ToString();
					myReader.Close();

					// Only an exact "Y" counts as restricted; any other value, including "y" or
					// empty, shows the KPI as public and disables the grid.
					if (strRestricted =="Y")
					{
						rdRestricted.Checked=true;
						rdPublic.Checked=false;
						dg.Enabled=true;
						lblMessage.Text="KPI is restricted, select employees from list below to grant access for this inidicator.";
					}
					else
					{
						rdRestricted.Checked=false;
						rdPublic.Checked=true;
						dg.Enabled=false;
						lblMessage.Text="KPI is public, all employees will be abel to see this indicator.";

					}

					
					// The left joins keep users who have no access row, whose ReportIDHasAccess is
					// then null. Ordering by GroupDesc puts each group's users next to each other,
					// which the heading loop below depends on.
					strSQL = @"SELECT user_info.UserID As ID,user_kpi_exclude.KPIID, user_group.GroupDesc,user_info.UserID, user_info.FName, 
         user_info.LName, user_kpi_exclude.KPIID AS ReportSelected,  
          user_kpi_access.KPIID AS ReportIDHasAccess
 FROM    user_info LEFT OUTER JOIN
         user_kpi_access ON user_info.UserID = user_kpi_access.UserID
 AND user_kpi_access.KPIID = " + SqlId() + @" LEFT OUTER JOIN user_kpi_exclude ON user_info.UserID = user_kpi_exclude.UserID
 AND user_kpi_exclude.KPIID = " + SqlId() + @" LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid
 
 
 WHERE user_info.fname not in('Administrator','Guest') ORDER BY GroupDesc,FName";				

					//Display users
					DataSet dstemp=new DataSet();

					MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
					MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand(strSQL,conn);  
					MySql.Data.MySqlClient.MySqlDataAdapter  da=new MySql.Data.MySqlClient.MySqlDataAdapter(cmd);  
					// Fill opens the closed connection itself and closes it again when done.
					da.Fill(dstemp,"tmp");
					conn.Close(); 


					//********************************bind DataGrid




					string strGroupDesc = "";
					// Because this starts empty, users whose group is null (ToString gives "") get
					// no heading if they come first in the results.
					string strGroupDesc2 = "";
					int count=0;
					// This ends as the number of headings plus one, so three groups leave 4.
					int cntr=1;
					// The bound is read again on each pass, so inserted rows extend the loop. For
					// rows A1,A2,B1: a heading goes in at 0, count jumps to 2 (A2), then at 3 B1
					// gets a heading, giving H_A,A1,A2,H_B,B1.
					for(count=0;count<=(dstemp.Tables[0].Rows.Count-1);count++)
					{
						strGroupDesc=dstemp.Tables[0].Rows[count]["GroupDesc"].ToString();
						if (strGroupDesc != strGroupDesc2)
						{
							strGroupDesc2=strGroupDesc;
							
							//ADD SUBHEADING
							DataRow headrow = dstemp.Tables[0].NewRow();
							// The group name placed here ends up in cell 0, which SetItem copies
							// into the bold heading.
							headrow["GroupDesc"]=dstemp.Tables[0].Rows[count]["GroupDesc"].ToString() + "<font>&nbsp;</font>";
							// SetItem recognizes heading rows by this text in cell 1.
							headrow["Fname"] = "SubHead";
							headrow["KPIID"] = "9";
							dstemp.Tables[0].Rows.InsertAt(headrow,count);
							count++;
							cntr++;
						}
						
					}
					// cmdSave_Click adds this to the user count to decide how many numbered form
					// fields to scan.
					this.ViewState["grpcntr"]=cntr;
					dg.DataSource=dstemp;
					dg.DataBind();
					dstemp.Dispose();
				}
			}

			


			/// <summary>
			/// For heading rows, this shows the group name bold in cell 1 spanning three columns
			/// and hides cells 0, 2 and 3; other items are left as bound.
			/// </summary>
			public void SetItem(Object sender, System.Web.UI.WebControls.DataGridItemEventArgs e){
				if (e.Item.Cells[1].Text.Equals("SubHead"))
				{
					e.Item.BackColor=Color.FromName("#d2d2d2");
					e.Item.Cells[1].Text="<b>" + e.Item.Cells[0].Text + "</b><!--<a href=''>select all...</a>-->";
					e.Item.Cells[1].Height = 24;
					e.Item.Cells[1].Style.Add("border-bottom","1px solid black");
					e.Item.Cells[0].Visible=false;
					e.Item.Cells[1].Visible = true;
					e.Item.Cells[2].Visible = false;
					e.Item.Cells[3].Visible = false;
					e.Item.Cells[1].ColumnSpan = 3;

				}
			}



			private void cmdCancel_Click(object sender, System.EventArgs e)
			{
				// Key, userid and vw are passed back as received; a missing one becomes an empty
				// value.
				Response.Redirect("kpi.aspx?Key=" + Request["Key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"]);


			}

			private void cmdSave_Click(object sender, System.EventArgs e)
			{				
				string		strSQL="";
				clsDatabaseStuff db = new clsDatabaseStuff();

				//**************************  Permissions
				//Update Public / Restricted
				
				string strRestricted="";
				// "N" only when Public is ticked; any other state, including neither button, saves
				// as restricted.
				if (rdPublic.Checked==true)
					strRestricted="N";
				else
					strRestricted="Y";
				
				strSQL="UPDATE data_kpi SET Restricted = '" + strRestricted + "' WHERE KPIID =" + SqlId();
				db.ExecuteSQL(strSQL);	
				
				// Making the KPI public clears every access row for it; the loop below still runs
				// and can insert rows for changed checkboxes.
				if (strRestricted =="N")
				{
					strSQL = "DELETE FROM user_kpi_access WHERE KPIID =" + SqlId();
					db.ExecuteSQL(strSQL);	

				}


				strSQL="select count(*) As Count FROM user_info ";
				MySql.Data.MySqlClient.MySqlDataReader myReader = db.FillDataReader(strSQL);
				myReader.Read();
				// The count covers all user_info rows, including the Administrator and Guest users
				// that the grid leaves out, plus grpcntr; 50 users and 4 give suffixes 0 to 53.
				int itemTotal =Convert.ToInt16(myReader["Count"])+Convert.ToUInt16(this.ViewState["grpcntr"]);
				myReader.Close();

				for (int cntr=0;cntr<=itemTotal-1;cntr++)
				{
					// Only indexes whose change flag is "Y" produce a query. A ticked checkbox
					// with no value attribute posts "on", while an unticked one posts nothing,
					// which leads to the delete.
					if (Request["hdnSetAccessChanged" + cntr]=="Y")
					{
						if (Request["SetAccess" + cntr]=="on")
						{
							// hdnSetAccess{n} supplies the UserID for the row at that index.
							strSQL="INSERT INTO user_kpi_access(UserID,KPIID) VALUES('" + SqlText(Request["hdnSetAccess" + cntr].ToString()) + "'," + SqlId() + ")";
						}
						else
						{
							strSQL="DELETE FROM user_kpi_access WHERE KPIID = "+ SqlId() +" AND UserID = '" + SqlText(Request["hdnSetAccess" + cntr].ToString()) + "'"; 
						}
						// A failing statement is ignored, and the loop goes on with the next
						// index.
						try
						{
							db.ExecuteSQL(strSQL);	
						}
						catch (Exception)
						{
						}
						
					}
				}

				Response.Redirect("kpi.aspx?Key=" + Request["Key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"]);

			
			}



			/// <summary>
			/// Any non-null access value, whatever its number, gives "checked"; DBNull gives an
			/// empty string, so the box stays unticked.
			/// </summary>
			public string ShowHasAccess(Object status)
			{
				if (status.Equals(DBNull.Value))
				{
					return "";
				}
				else
				{
					return "checked";
				}
					
			}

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

			/// <summary>
			/// This only disables the grid and changes the message; nothing is stored until Save.
			/// </summary>
			private void rdPublic_CheckedChanged(object sender, System.EventArgs e)
			{
				dg.Enabled=false;
				lblMessage.Text="Metric is public, all employees will be able to see this indicator.";

			}

			/// <summary>
			/// Like rdPublic_CheckedChanged, this changes only the grid and the message; the
			/// database is untouched.
			/// </summary>
			private void rdRestricted_CheckedChanged(object sender, System.EventArgs e)
			{
				dg.Enabled=true;
				lblMessage.Text="Metric is restricted, select employees from list below to grant access for this indicator.";


			}
			

			/// <summary>
			/// Repeats the first-load user listing with group headings and resets grpcntr, but
			/// leaves the KPI name and radio buttons as they are.
			/// </summary>
			private void rdDepartment_CheckedChanged(object sender, System.EventArgs e)
			{
				clsDatabaseStuff		db = new clsDatabaseStuff();
				string		strSQL;
				
				strSQL = @"SELECT user_info.UserID As ID,user_kpi_exclude.KPIID, user_group.GroupDesc,user_info.UserID, user_info.FName, 
         user_info.LName, user_kpi_exclude.KPIID AS ReportSelected,  
          user_kpi_access.KPIID AS ReportIDHasAccess
 FROM    user_info LEFT OUTER JOIN
         user_kpi_access ON user_info.UserID = user_kpi_access.UserID
 AND user_kpi_access.KPIID = " + SqlId() + @" LEFT OUTER JOIN user_kpi_exclude ON user_info.UserID = user_kpi_exclude.UserID
 AND user_kpi_exclude.KPIID = " + SqlId() + @" LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid
 
 
 WHERE user_info.fname not in ('Administrator','Guest') ORDER BY GroupDesc,FName";				


				DataSet dstemp=new DataSet();

				MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
				MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand(strSQL,conn);  
				MySql.Data.MySqlClient.MySqlDataAdapter  da=new MySql.Data.MySqlClient.MySqlDataAdapter(cmd);  
				da.Fill(dstemp,"tmp");
				conn.Close(); 


				//********************************bind DataGrid




				string strGroupDesc = "";
				string strGroupDesc2 = "";
				int count=0;
				int cntr=1;
				for(count=0;count<=(dstemp.Tables[0].Rows.Count-1);count++)
				{
					strGroupDesc=dstemp.Tables[0].Rows[count]["GroupDesc"].ToString();
					if (strGroupDesc != strGroupDesc2)
					{
						strGroupDesc2=strGroupDesc;
							
						//ADD SUBHEADING
						DataRow headrow = dstemp.Tables[0].NewRow();
						headrow["GroupDesc"]=dstemp.Tables[0].Rows[count]["GroupDesc"].ToString() + "<font>&nbsp;</font>";
						headrow["Fname"] = "SubHead";
						headrow["KPIID"] = "9";
						dstemp.Tables[0].Rows.InsertAt(headrow,count);
						count++;
						cntr++;
					}
						
				}
				this.ViewState["grpcntr"]=cntr;
				dg.DataSource=dstemp;
				dg.DataBind();
				dstemp.Dispose();

			}

			/// <summary>
			/// Binds the reader directly without heading rows, ordered by first then last name;
			/// grpcntr keeps its earlier value, so Save scans that many extra indexes.
			/// </summary>
			private void rdFname_CheckedChanged(object sender, System.EventArgs e)
			{
				clsDatabaseStuff		db = new clsDatabaseStuff();
				string		strSQL;
				
				strSQL = @"SELECT user_info.UserID As ID,user_kpi_exclude.KPIID, user_group.GroupDesc,user_info.UserID, user_info.FName, 
         user_info.LName, user_kpi_exclude.KPIID AS ReportSelected,  
          user_kpi_access.KPIID AS ReportIDHasAccess
 FROM    user_info LEFT OUTER JOIN
         user_kpi_access ON user_info.UserID = user_kpi_access.UserID
 AND user_kpi_access.KPIID = " + SqlId() + @" LEFT OUTER JOIN user_kpi_exclude ON user_info.UserID = user_kpi_exclude.UserID
 AND user_kpi_exclude.KPIID = " + SqlId() + @" LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid
 
 
 WHERE user_info.fname not in ('Administrator','Guest') ORDER BY FName,LName";				


				MySql.Data.MySqlClient.MySqlDataReader myReader = db.FillDataReader(strSQL);
				dg.DataSource=myReader;
				dg.DataBind();
				myReader.Close();
				
			}

			/// <summary>
			/// Same as rdFname_CheckedChanged but ordered by last name, then first name, also
			/// without heading rows.
			/// </summary>
			private void rdLname_CheckedChanged(object sender, System.EventArgs e)
			{

				clsDatabaseStuff		db = new clsDatabaseStuff();
				string		strSQL;
				
				strSQL = @"SELECT user_info.UserID As ID,user_kpi_exclude.KPIID, user_group.GroupDesc,user_info.UserID, user_info.FName, 
         user_info.LName, user_kpi_exclude.KPIID AS ReportSelected,  
          user_kpi_access.KPIID AS ReportIDHasAccess
 FROM    user_info LEFT OUTER JOIN
         user_kpi_access ON user_info.UserID = user_kpi_access.UserID
 AND user_kpi_access.KPIID = " + SqlId() + @" LEFT OUTER JOIN user_kpi_exclude ON user_info.UserID = user_kpi_exclude.UserID
 AND user_kpi_exclude.KPIID = " + SqlId() + @" LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid
 
 
 WHERE user_info.fname not in ('Administrator','Guest') ORDER BY LName,FName";				


				MySql.Data.MySqlClient.MySqlDataReader myReader = db.FillDataReader(strSQL);
				dg.DataSource=myReader;
				dg.DataBind();
				myReader.Close();
				
			}
			
			
		}
}
