/*
 * Lets an administrator switch one quick link between public and restricted and choose which
 * employees may see it while it is restricted. The first request loads the link's Restricted flag
 * into the radio buttons and binds a grid of employees, each outer-joined to any access and
 * exclude rows for this link, with a heading row inserted before each group. The number of
 * headings plus one is kept in view state. On save, that number plus the user count bounds a loop
 * over indexed form fields, inserting or deleting one access row per changed employee. The sort
 * radio buttons rebind the same grid in other orders.
 */
namespace IntranetAdmin
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;




    public class quicklinks_access : System.Web.UI.Page {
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

		private void Page_Load(object sender, System.EventArgs e) {
			
			// Runs only on the first request, because Page_Load comes before click events: on a
			// postback, setting the radio buttons here from the database would overwrite the
			// posted choice before cmdSave_Click reads rdPublic.
			if (!IsPostBack){
				
				string SQL="";
				clsDatabaseStuff db=new clsDatabaseStuff();

				//	quicklink info
				SQL = "select QuickLinkID,Restricted,QuickLinkGroup,QuickLinkDesc FROM content_QuickLinks " + 
					"where QuickLinkID = " + QuickLinkID();
				// QuickLinkID() always yields an integer string (0 when the query value is missing
				// or not a number), so it is concatenated straight into the SQL. The result of
				// Read is not checked, so the ID must match a row or the column reads fail.
				MySql.Data.MySqlClient.MySqlDataReader dr = db.FillDataReader(SQL);

				dr.Read();

				lblReportName.Text		=dr["QuickLinkDesc"].ToString();
				string restricted       =dr["Restricted"].ToString();
				dr.Close();
				
				// Only the exact value Y counts as restricted; any other value, including empty,
				// sets the page up as public with the grid disabled.
				if (restricted=="Y"){
					rdRestricted.Checked=true;
					rdPublic.Checked=false;
					dg.Enabled=true;
					this.lblMessage.Text = "QuickLink is restricted, select employees from list below to grant access.";
				}else{
					rdRestricted.Checked=false;
					rdPublic.Checked=true;
					dg.Enabled=false;
					this.lblMessage.Text = "QuickLink is public, all employees will be able to see this QuickLink.";
				}
				
				// ReportIDHasAccess is non-null only when an access row for this link exists for
				// that employee, and ReportSelected comes from the exclude table. Administrator
				// and Guest are left out. Sorting by GroupDesc first is what lets the loop below
				// add one heading per group.
				SQL =  "SELECT user_info.UserID As ID," +
					"user_quicklinks_exclude.QuickLinkID, user_group.GroupDesc," +
					"user_info.UserID, user_info.FName,          user_info.LName, " +
					"user_quicklinks_exclude.QuickLinkID AS ReportSelected, " + 
					"         user_quicklinks_access.QuickLinkID AS ReportIDHasAccess " + 
					" FROM    user_info " + 
					" LEFT OUTER JOIN          user_quicklinks_access " +
					" ON user_info.UserID = user_quicklinks_access.UserID " +
					" AND user_quicklinks_access.QuickLinkID = " + QuickLinkID() +
				
					" LEFT OUTER JOIN user_quicklinks_exclude " +
					"ON user_info.UserID = user_quicklinks_exclude.UserID  " +
					"AND user_quicklinks_exclude.QuickLinkID = " + QuickLinkID() +

					" LEFT OUTER JOIN user_group " +
					" ON user_group.groupid = user_info.groupid " +
					" Where user_info.fname not in ('Administrator','Guest') " +
					"ORDER BY GroupDesc,FName";

					
				
				// A DataSet is used rather than a reader because the loop below inserts rows into
				// the table before binding.
				DataSet myDS = new DataSet();
				MySql.Data.MySqlClient.MySqlConnection myConn = new MySql.Data.MySqlClient.MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
				MySql.Data.MySqlClient.MySqlCommand myCommand = new MySql.Data.MySqlClient.MySqlCommand(SQL, myConn);
				MySql.Data.MySqlClient.MySqlDataAdapter myDataAdapter			= new MySql.Data.MySqlClient.MySqlDataAdapter(myCommand);

				myDataAdapter.Fill(myDS, "tmp");

				// close the SQL connection
				myConn.Close();


				string curgrp="";
				// Starting empty means the first row opens a heading unless its GroupDesc is empty
				// too; leading employees with no group (a NULL from the outer join reads as an
				// empty string) get no heading.
				string lastgrp = "";
				// Starts at 1 and rises once per heading, so it ends as the number of headings
				// plus one.
				int  groupcntr=1;   // need to track number of group totals items
				// loop thorugh the rows
				for (int i=0; i<= myDS.Tables[0].Rows.Count-1; i++) 
				{
					// get current group
					curgrp			= myDS.Tables[0].Rows[i]["GroupDesc"].ToString();
					// if new group add item for group column heading
					if (curgrp != lastgrp) 
					{
						lastgrp										= curgrp;			// save current group name
						DataRow dr2									= myDS.Tables[0].NewRow();
						dr2["GroupDesc"]							= myDS.Tables[0].Rows[i]["GroupDesc"].ToString() + "<font>&nbsp;</font>";
						// SetItem recognises a heading only by this marker, so this value must not
						// occur as a real first name.
						dr2["Fname"]							    = "SubHead";         // row id - fname column value = 'SubHead'
						dr2["QuickLinkID"]							= "9";            // tag
						// Inserting at i puts the heading before the row that opened the group,
						// shifting that row to i+1; the i++ below plus the loop's own increment
						// step past it. For groups A,A,B the table becomes heading A, A, A,
						// heading B, B, and groupcntr ends at 3.
						myDS.Tables[0].Rows.InsertAt(dr2,i);  // insert into resultset
						i++;													
						groupcntr++;
					}
				}
				

				// Read back by cmdSave_Click on postback, where this block does not run again.
				this.ViewState.Add ("grpcntr", groupcntr);	// track # grp totals

				this.dg.DataSource = myDS;
				this.dg.DataBind();

				
				myDS.Dispose();

			}

		}

		/// <summary>
		/// Turns each grid item whose second cell shows the SubHead marker into a grey heading: the
		/// group name from the first cell is bolded into the second cell, cells 0, 2 and 3 are
		/// hidden, and the second cell spans 3 columns to fill the row. Other items stay as bound.
		/// </summary>
		public void SetItem(Object sender, DataGridItemEventArgs e) 
		{
			
			if (e.Item.Cells[1].Text.Equals("SubHead")) 
			{
				e.Item.BackColor = Color.FromName("#d2d2d2");
				e.Item.Cells[1].Text				= "<b>" + e.Item.Cells[0].Text  + "</b><!--<a href=''>select all...</a>-->";
	
				e.Item.Cells[1].Height				= Unit.Pixel(24);  // row height
				e.Item.Cells[1].Style.Add("border-bottom","1px solid black" );
				// adjust columns
				e.Item.Cells[0].Visible				= false;		// hide 1st cell in row - group totals
				e.Item.Cells[1].Visible				= true;
				e.Item.Cells[2 ].Visible			= false;		// hide total column for group total rows
				e.Item.Cells[3].Visible				= false;		// hide (show) this report row has access
				e.Item.Cells[1].ColumnSpan	=  3;		// span cells for group total - just have 1st visible
			}
		}
		
		
	
		/// <summary>
		/// Returns to the list without writing anything, passing the UserID query value on.
		/// </summary>
		private void cmdCancel_Click(object sender, System.EventArgs e) {
			Response.Redirect("quicklinks.aspx?userid="+ Request["UserID"]);
		}

		/// <summary>
		/// Saves in order: the Restricted flag, then, when public, removal of every access row for
		/// the link, then the per-employee changes read from the posted fields.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e) {
						
			
			string SQL="";
			clsDatabaseStuff db=new clsDatabaseStuff();

			//save setting
			string restricted;

			// Only rdPublic is tested, so when neither radio is checked the link is saved as
			// restricted.
			if (rdPublic.Checked){
				restricted="N";
			}else{
				restricted="Y";
			}
			
			SQL = "UPDATE content_quicklinks SET Restricted = '" + restricted + "' " + "WHERE QuickLinkID ="+ QuickLinkID();
			db.ExecuteSQL(SQL);

			//if quicklink set to public then remove access entries for this id
			if (restricted=="N"){
				// Clears every employee's access to this link, so the grid shows no one ticked if
				// it is later made restricted again.
				SQL = "DELETE FROM user_quicklinks_access WHERE QuickLinkID ="+ QuickLinkID();
				db.ExecuteSQL(SQL);
			}

			//get total count for fname and grpcntr
			SQL = "select count(*) As Count FROM user_info ";
			
			MySql.Data.MySqlClient.MySqlDataReader drtotal= db.FillDataReader(SQL);


			drtotal.Read();
			// The bound is all rows in user_info plus grpcntr, at least as many as the grid has
			// rows, since the grid leaves out Administrator and Guest and adds one heading per
			// group. Example: 40 users in 5 groups give grpcntr 6, so indexes 0 to 45 are checked.
			// The count must fit in Int16, since Convert.ToInt16 throws above 32767.
			int totalcount=Convert.ToInt16(drtotal["Count"]) + Convert.ToUInt16(this.ViewState["grpcntr"]);
			drtotal.Close();
			
			//loop through user records and add/remove access to quicklink based on setaccess setting.
			for (int i=0;i<=(totalcount )-1;i++)
			{
				// Only indexes whose hdnSetAccessChanged field is Y are touched; an index with no
				// posted field reads as null and is skipped.
				if (Request["hdnSetAccessChanged"+i] =="Y"){			
					// A checked HTML checkbox posts on by default and an unchecked one posts
					// nothing, so anything else removes access. When the changed flag is Y,
					// hdnSetAccess for the same index must be posted, as ToString is called on it.
					if (Request["SetAccess"+i] =="on"){
						SQL = "INSERT INTO user_quicklinks_access(UserID,QuickLinkID) VALUES('" 
							+ SqlText(Request["hdnSetAccess"+i].ToString())  
							+ "'," + QuickLinkID()  + ")";
					}else{
						SQL = "DELETE FROM user_quicklinks_access WHERE QuickLinkID = "+ QuickLinkID() + 
							" AND UserID = '" + SqlText(Request["hdnSetAccess"+i].ToString()) +"'";
					}

					// Any exception from a statement is discarded, so the remaining employees are
					// still processed.
					try{
						db.ExecuteSQL(SQL);
					}catch(Exception)
					{
						
					}
				}
			}

			
			Response.Redirect("quicklinks.aspx?userid="+ Request["UserID"]);
		}


		/// <summary>
		/// Gives the word checked for use as an HTML attribute: DBNull, as an outer join gives when
		/// no row matched, yields an empty string and any other value yields checked. A null
		/// reference throws, since Equals is called on status.
		/// </summary>
		public string ShowHasAccess(Object status) {

			

			if (status.Equals(System.DBNull.Value))
			{
				return ""; // do not show, user does not have access to report
			}else{
				return "checked";
			}
			
		}

		/// <summary>
		/// A missing or non-numeric ID, such as 12abc, leaves id at 0 and returns "0", so callers
		/// always get an integer literal to put into SQL.
		/// </summary>
		private string QuickLinkID()
		{
			int id;
			int.TryParse(Request["ID"], out id);
			return id.ToString();
		}

		/// <summary>
		/// Fits text inside a single-quoted MySQL string by doubling backslashes and single quotes:
		/// O'Brien becomes O''Brien and a\b becomes a\\b. Null becomes empty through the "" +
		/// value.
		/// </summary>
		private string SqlText(string value)
		{
			return ("" + value).Replace("\\","\\\\").Replace("'","''");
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
			this.rdPublic.CheckedChanged += new EventHandler(this.rdPublic_CheckedChanged);
			this.rdRestricted.CheckedChanged += new EventHandler(this.rdRestricted_CheckedChanged);
			this.Load += new System.EventHandler(this.Page_Load);
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.rdDepartment.CheckedChanged += new System.EventHandler(this.rdDepartment_CheckedChanged);
			this.rdFname.CheckedChanged += new System.EventHandler(this.rdFname_CheckedChanged);
			this.rdLname.CheckedChanged += new System.EventHandler(this.rdLname_CheckedChanged);
		}

		/// <summary>
		/// Only changes the grid and message on the postback; nothing is written until
		/// cmdSave_Click.
		/// </summary>
		private void rdPublic_CheckedChanged(object sender, System.EventArgs e)
		{
			dg.Enabled=false;
				this.lblMessage.Text = "QuickLink is public, all employees will be able to see this QuickLink.";
		}

		/// <summary>
		/// Enables the grid so boxes can be ticked; the flag itself is saved only by cmdSave_Click.
		/// </summary>
		private void rdRestricted_CheckedChanged(object sender, System.EventArgs e)
		{
			dg.Enabled=true;
				this.lblMessage.Text = "QuickLink is restricted, select employees from list below to grant access for this QuickLink.";
		}

		/// <summary>
		/// Rebuilds the grouped grid just as the first load does, including heading rows and a
		/// fresh grpcntr, so the save loop bound fits the regrouped grid.
		/// </summary>
		private void rdDepartment_CheckedChanged(object sender, System.EventArgs e)
		{
			//department 
			clsDatabaseStuff db=new clsDatabaseStuff();
			
			
			string SQL="";
			SQL =  "SELECT user_info.UserID As ID," +
				"user_quicklinks_exclude.QuickLinkID, user_group.GroupDesc," +
				"user_info.UserID, user_info.FName,          user_info.LName, " +
				"user_quicklinks_exclude.QuickLinkID AS ReportSelected, " + 
				"         user_quicklinks_access.QuickLinkID AS ReportIDHasAccess " + 
				" FROM    user_info " + 
				" LEFT OUTER JOIN          user_quicklinks_access " +
				" ON user_info.UserID = user_quicklinks_access.UserID " +
				" AND user_quicklinks_access.QuickLinkID = " + QuickLinkID() +
				
				" LEFT OUTER JOIN user_quicklinks_exclude " +
				"ON user_info.UserID = user_quicklinks_exclude.UserID  " +
				"AND user_quicklinks_exclude.QuickLinkID = " + QuickLinkID() +
				
				" LEFT OUTER JOIN user_group " +
				" ON user_group.groupid = user_info.groupid WHERE user_info.fname not in ('Administrator','Guest') " +
				"ORDER BY GroupDesc,FName";
				
			

			DataSet myDS = new DataSet();
			MySql.Data.MySqlClient.MySqlConnection myConn = new MySql.Data.MySqlClient.MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
			MySql.Data.MySqlClient.MySqlCommand myCommand = new MySql.Data.MySqlClient.MySqlCommand(SQL, myConn);
			MySql.Data.MySqlClient.MySqlDataAdapter myDataAdapter			= new MySql.Data.MySqlClient.MySqlDataAdapter(myCommand);
			myDataAdapter.Fill(myDS, "tmp");

			// close the SQL connection
			myConn.Close();
		
	
			string curgrp="";
			string lastgrp = "";
			int  groupcntr=1;   // need to track number of group totals items
			// loop thorugh the rows
			for (int i=0; i<= myDS.Tables[0].Rows.Count-1; i++) 
			{
				// get current group
				curgrp			= myDS.Tables[0].Rows[i]["GroupDesc"].ToString();
				// if new group add item for group column heading
				if (curgrp != lastgrp) 
				{
					lastgrp										= curgrp;			// save current group name
					DataRow dr2									= myDS.Tables[0].NewRow();
					dr2["GroupDesc"]							= myDS.Tables[0].Rows[i]["GroupDesc"].ToString() + "<font>&nbsp;</font>";
					dr2["Fname"]							    = "SubHead";         // row id - fname column value = 'SubHead'
					dr2["QuickLinkID"]							= "9";            // tag
					myDS.Tables[0].Rows.InsertAt(dr2,i);  // insert into resultset
					i++;							
					groupcntr++;
				}
			}
			
			this.ViewState.Add ("grpcntr", groupcntr);	// track # grp totals

			this.dg.DataSource = myDS;
			this.dg.DataBind();

			
			myDS.Dispose();

		}

		/// <summary>
		/// Binds the same columns sorted by first then last name straight from a reader, so no
		/// heading rows are added and grpcntr keeps the value from the last grouped binding, which
		/// still leaves the save bound large enough.
		/// </summary>
		private void rdFname_CheckedChanged(object sender, System.EventArgs e)
		{
			//first name
			clsDatabaseStuff db=new clsDatabaseStuff();
			string SQL="";
			MySql.Data.MySqlClient.MySqlDataReader dr;
			SQL =  "SELECT user_info.UserID As ID," +
				"user_quicklinks_exclude.QuickLinkID, user_group.GroupDesc," +
				"user_info.UserID, user_info.FName,          user_info.LName, " +
				"user_quicklinks_exclude.QuickLinkID AS ReportSelected, " + 
				"         user_quicklinks_access.QuickLinkID AS ReportIDHasAccess " + 
				" FROM    user_info " + 
				" LEFT OUTER JOIN          user_quicklinks_access " +
				" ON user_info.UserID = user_quicklinks_access.UserID " +
				" AND user_quicklinks_access.QuickLinkID = " + QuickLinkID() +
				
				" LEFT OUTER JOIN user_quicklinks_exclude " +
				"ON user_info.UserID = user_quicklinks_exclude.UserID  " +
				"AND user_quicklinks_exclude.QuickLinkID = " + QuickLinkID() +
				" LEFT OUTER JOIN user_group " +
				" ON user_group.groupid = user_info.groupid WHERE user_info.fname not in ('Administrator','Guest') " +
				"ORDER BY FName,LName";
			dr = db.FillDataReader(SQL);
			dg.DataSource=dr;
			dg.DataBind();
			dr.Close();
			
		}

		/// <summary>
		/// Same as the first-name ordering, but sorted by last name first.
		/// </summary>
		private void rdLname_CheckedChanged(object sender, System.EventArgs e)
		{
			//last name
			clsDatabaseStuff db=new clsDatabaseStuff();
			string SQL="";
			MySql.Data.MySqlClient.MySqlDataReader dr;
			SQL =  "SELECT user_info.UserID As ID," +
				"user_quicklinks_exclude.QuickLinkID, user_group.GroupDesc," +
				"user_info.UserID, user_info.FName,          user_info.LName, " +
				"user_quicklinks_exclude.QuickLinkID AS ReportSelected, " + 
				"         user_quicklinks_access.QuickLinkID AS ReportIDHasAccess " + 
				" FROM    user_info " + 
				" LEFT OUTER JOIN          user_quicklinks_access " +
				" ON user_info.UserID = user_quicklinks_access.UserID " +
				" AND user_quicklinks_access.QuickLinkID = " + QuickLinkID() +
				
				" LEFT OUTER JOIN user_quicklinks_exclude " +
				"ON user_info.UserID = user_quicklinks_exclude.UserID  " +
				"AND user_quicklinks_exclude.QuickLinkID = " + QuickLinkID() +
				
				" LEFT OUTER JOIN user_group " +
				" ON user_group.groupid = user_info.groupid WHERE user_info.fname not in ('Administrator','Guest') " +
				"ORDER BY LName,FName";
			dr = db.FillDataReader(SQL);
			dg.DataSource=dr;
			dg.DataBind();
			dr.Close();
			

		
		}
	}
}
