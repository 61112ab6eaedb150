/*
 * Lists workflow requests in a grid with filters for dates, owner, priority, type, requestor and
 * status, and lets a power user delete a request. Page_Load first handles an optional delete. On a
 * first load it works out the user's level, binds the unfiltered list, seeds the four date inputs
 * from the table's date range and fills the drop-downs. On a postback it only re-emits the posted
 * dates. FillGrid turns the filter controls into a WHERE clause and stores the query in
 * ViewState["SQL"], which dg_SortClick reuses with an ORDER BY whose direction toggles through
 * ViewState["Sort"].
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Web.UI.HtmlControls ;


namespace IntranetApps.RequestWorkflow
{
    public class defaultSHWF : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        /// <summary>
        /// Holds the WHERE clause last built by FillGrid, which resets it to empty before
        /// rebuilding it.
        /// </summary>
        public string SQLWhere = "";
        protected System.Web.UI.WebControls.Button cmdNew;
        protected System.Web.UI.WebControls.DataGrid dg;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Literal litForms;
        protected System.Web.UI.WebControls.Literal litJS;
        protected System.Web.UI.WebControls.Literal litStartDate_begin;
        protected System.Web.UI.WebControls.Literal litStartDate_end;
        protected System.Web.UI.WebControls.Literal litDueDate_begin;
        protected System.Web.UI.WebControls.Literal litDueDate_end;
        protected System.Web.UI.WebControls.DropDownList lstRequestor;
        protected System.Web.UI.WebControls.DropDownList lstStatus;
        protected System.Web.UI.WebControls.DropDownList lstRequestType;
        protected System.Web.UI.WebControls.DropDownList lstPriority;
        protected System.Web.UI.WebControls.Button cmdGo;
        protected System.Web.UI.WebControls.DropDownList lstOwner;
        protected System.Web.UI.WebControls.Label lblClientName;
        protected System.Web.UI.WebControls.Label lblProjectName;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			clsDatabaseStuff MyData= new clsDatabaseStuff();
			MySql.Data.MySqlClient.MySqlDataReader myReader;
			string SQLString = "";
			
			// Cleared on every request, so the "No results" message from FillGrid only shows after
			// the search that produced it.
			litForms.Text = "";
			//check if this is a delete
			if (Request["fn"] == "deleteRequest" && MyData.IsPowerUser(Request["UserID"]))
			{
				// The delete runs on postbacks as well as first loads. A non-numeric ID skips all
				// four statements, so only a parsed number is placed into the SQL.
				long RequestID;
				if (long.TryParse(Request["ID"], out RequestID))
				{
					// The request row and its attachments, history and notes are removed by four
					// separate ExecuteSQL calls; no transaction ties them together here.
					SQLString = "delete from  workflow_request where requestid = " + RequestID;
					MyData.ExecuteSQL(SQLString);

					SQLString = "delete from  workflow_requestattachments where requestid = " + RequestID;
					MyData.ExecuteSQL(SQLString);

					SQLString = "delete from  workflow_requesthistory where requestid = " + RequestID;
					MyData.ExecuteSQL(SQLString);

					SQLString = "delete from  workflow_requestnotes where requestid = " + RequestID;
					MyData.ExecuteSQL(SQLString);
				}
			}
			
			
			//if this is NOT a postback then populate the form otherwise they already have values
			if (!Page.IsPostBack)
			{
				// UserID must be in the request on a first load, since ToString is called on it
				// directly.
				string UserID = Request["UserID"].ToString();
				string UserType = "";
				string UserName = "";
				// get the current users access permissions
				if(UserID=="admin")
					UserType = "Power User";
				else
				{
					// The literal id "admin" skips this lookup and becomes a Power User. It also
					// never reaches the column-visibility branches below, so the grid keeps its
					// markup defaults for that user.
					SQLString="select fname,lname,userlevel from user_info,workflow_users  where user_info.userid = workflow_users.userid and  user_info.userid = '" +  MySql.Data.MySqlClient.MySqlHelper.EscapeString(UserID) + "'";
					myReader = MyData.FillDataReader(SQLString);
					if (myReader.Read())
					{
						UserType =myReader["userlevel"].ToString();
						UserName = myReader["fname"].ToString() + " " + myReader["lname"].ToString();
					}
					else
					{
						// A user without a matching row in both user_info and workflow_users is
						// treated as Read Only.
						UserType ="Read Only";
						UserName = "Guest";
					}
						
					if (UserType == "Read Only")
					{
						// Hides the add and edit buttons in the browser. Columns 13 and 14 are
						// addressed by position, so reordering grid columns in the markup changes
						// what is hidden.
						litJS.Text = "<script>document.Form1.cmdAddRequest.style.display='none';cmdReqEdit.style.display='none'</script>";
				
						dg.Columns[13].Visible = false;
						dg.Columns[14].Visible = false;
					}
					else if (UserType == "User")
					{
						//only let the user see and modify their request(s).	
						litJS.Text = "<script>cmdReqEdit.style.display='none'</script>";
						// Users get column 1 shown and column 14 hidden, while Power Users below
						// only lose column 13.
						dg.Columns[1].Visible = true;
						dg.Columns[14].Visible = false;

					}
					else if (UserType == "Power User")
					{
						//allow everything
						dg.Columns[13].Visible = false;
					}

					myReader.Close();
				}
				// Kept in ViewState so the level survives postbacks, which skip this block.
				this.ViewState["usertype"] = UserType;
				
				//create the SQL string
				SQLString = "select *,Projectname from workflow_request LEFT OUTER JOIN pm_project ON pm_project.projectid = workflow_request.projectid";
				//write the SQL string to the view state
				this.ViewState["SQL"] = SQLString;
				
				//populate the datagrid
				myReader = MyData.FillDataReader(SQLString);
				// The unfiltered query is saved to ViewState before binding, so a sort click
				// before any search sorts the whole list.
				dg.DataSource = myReader;
				dg.DataBind();
				myReader.Close();
				
				
				//find the min and max values and correctly apply them to each datefield
				//get all of the dates into one place
				SQLString = "select min(requestdate) as minstart,max(requestdate) as maxstart, min(deploymentdate) as mindue,max(deploymentdate) as maxdue from workflow_request where requestdate <> '0000-00-00 00:00:00' and deploymentdate <> '0000-00-00 00:00:00'";
				// Zero dates are excluded so they don't become the minimum. Aggregates with no
				// matching rows come back as NULL.
				myReader = MyData.FillDataReader(SQLString);
				// An aggregate query returns a single row, so Read is called once without checking
				// its result.
				myReader.Read();

				//find out if the min or max should be replaced with the default
				string strStartMin = "";
				string strStartMax = "";
				string strDueMin = "";
				string strDueMax = "";
				
				System.DateTime testdate;
				// A NULL aggregate makes Convert.ToDateTime throw, and the catch substitutes a
				// default. Found dates are written without zero padding: 5 March 2009 becomes
				// "3-5-2009", while the defaults are padded, as in "01-01-2000".
				try	{	testdate = Convert.ToDateTime(myReader["minstart"]); strStartMin = testdate.Month + "-" + testdate.Day + "-" + testdate.Year;}
				catch (Exception){strStartMin = "01-01-2000";}

				try	{testdate = Convert.ToDateTime(myReader["maxstart"]); strStartMax = testdate.Month + "-" + testdate.Day + "-" + testdate.Year;}
				catch (Exception){strStartMax = "01-01-2010";}

				try	{testdate = Convert.ToDateTime(myReader["mindue"]); strDueMin = testdate.Month + "-" + testdate.Day + "-" + testdate.Year;}
				catch (Exception){strDueMin = "01-01-2000";}

				try	{testdate = Convert.ToDateTime(myReader["maxdue"]); strDueMax = testdate.Month + "-" + testdate.Day + "-" + testdate.Year;}
				catch (Exception){strDueMax = "01-01-2010";}

				
				myReader.Close();
				
				// Each literal emits a client-side DateInput call. The field names given here are
				// the ones FillGrid reads back from Request.
				litStartDate_begin.Text = "DateInput('startdate_begin', true, 'MM-DD-YYYY','" + strStartMin + "')";
				litStartDate_end.Text = "DateInput('startdate_end', true, 'MM-DD-YYYY','" + strStartMax + "')";
				litDueDate_begin.Text = "DateInput('duedate_begin', true, 'MM-DD-YYYY','" + strDueMin + "')";
				litDueDate_end.Text = "DateInput('duedate_end', true, 'MM-DD-YYYY','" + strDueMax + "')";
				
				
				SQLString = "select requesttype from workflow_requesttype order by requesttype";
				myReader = MyData.FillDataReader(SQLString);
				lstRequestType.DataSource = myReader;
				lstRequestType.DataTextField = "requesttype";
				lstRequestType.DataValueField = "requesttype";
				lstRequestType.DataBind();
				myReader.Close();
				// "All" is inserted after binding so it sits first and is selected by default.
				// FillGrid checks for that text to skip the filter.
				lstRequestType.Items.Insert(0,"All");
				
				// Names are built as "fname lname", with user ids containing admin or guest left
				// out. FillGrid compares AssignedTo against this full-name text.
				SQLString = "select concat(user_info.fname,' ',user_info.lname) as name from user_info,workflow_users where workflow_users.userid not like '%admin%' and workflow_users.userid not like '%guest%'  and user_info.userid = workflow_users.userid";
				myReader = MyData.FillDataReader(SQLString);
				lstOwner.DataSource = myReader;
				lstOwner.DataTextField = "name";
				lstOwner.DataValueField = "name";
				lstOwner.DataBind();
				myReader.Close();
				lstOwner.Items.Insert(0,"All");
		
				// Same query as the owner list, since Requestor is also matched by full name.
				SQLString = "select concat(user_info.fname,' ',user_info.lname) as name from user_info,workflow_users where workflow_users.userid not like '%admin%' and workflow_users.userid not like '%guest%'  and user_info.userid = workflow_users.userid";
				myReader = MyData.FillDataReader(SQLString);
				lstRequestor.DataSource = myReader;
				lstRequestor.DataTextField = "name";
				lstRequestor.DataValueField = "name";
				lstRequestor.DataBind();
				myReader.Close();
				lstRequestor.Items.Insert(0,"All");
			}
			else
			{
				// On postback the date inputs show what the user posted. JavaScriptStringEncode
				// keeps quotes in a posted value from ending the script string literal.
				litStartDate_begin.Text = "DateInput('startdate_begin', true, 'MM-DD-YYYY','" + HttpUtility.JavaScriptStringEncode(Request["startdate_begin"]) + "')";
				litStartDate_end.Text = "DateInput('startdate_end', true, 'MM-DD-YYYY','" + HttpUtility.JavaScriptStringEncode(Request["startdate_end"]) + "')";
				litDueDate_begin.Text = "DateInput('duedate_begin', true, 'MM-DD-YYYY','" + HttpUtility.JavaScriptStringEncode(Request["duedate_begin"]) + "')";
				litDueDate_end.Text = "DateInput('duedate_end', true, 'MM-DD-YYYY','" + HttpUtility.JavaScriptStringEncode(Request["duedate_end"]) + "')";

			}
		}
		/// <summary>
		/// Reads every filter from the posted form and controls, so it needs the date fields
		/// present and each drop-down to have a selected item.
		/// </summary>
		public void FillGrid()
		{
			//pull all of the variables off of the form and create the correct WHERE clause
			clsDatabaseStuff MyData= new clsDatabaseStuff();
			MySql.Data.MySqlClient.MySqlDataReader myReader;
			string SQLString = "";

			// clear the string
			SQLWhere = "";
			string begindate;
			string enddate;
			{
				// The start moves back a day and the end forward a day so BETWEEN covers the
				// boundary days: 3/5/2009 to 3/7/2009 becomes '2009-3-4' and '2009-3-8'. An
				// unparseable date makes Convert.ToDateTime throw, and nothing here catches it.
				System.DateTime mydate = Convert.ToDateTime(Request["startdate_begin"]).AddDays(-1);
				begindate = mydate.Year.ToString() + "-" + mydate.Month.ToString() + "-" + mydate.Day.ToString();

				mydate = Convert.ToDateTime(Request["startdate_end"]).AddDays(1);
				enddate = mydate.Year.ToString() + "-" + mydate.Month.ToString() + "-" + mydate.Day.ToString();
				// The first clause always opens with WHERE, which lets every later filter simply
				// append AND.
				SQLWhere = " WHERE workflow_request.RequestDate Between '" + begindate + "' and '" + enddate + "'  ";
			}
			
			{
				// Same one-day widening as the request dates, applied to DeploymentDate.
				System.DateTime mydate = Convert.ToDateTime(Request["duedate_begin"]).AddDays(-1);
				begindate = mydate.Year.ToString() + "-" + mydate.Month.ToString() + "-" + mydate.Day.ToString();

				mydate = Convert.ToDateTime(Request["duedate_end"]).AddDays(1);
				enddate = mydate.Year.ToString() + "-" + mydate.Month.ToString() + "-" + mydate.Day.ToString();
				SQLWhere = SQLWhere + " AND workflow_request.DeploymentDate Between '" + begindate + "' and '" + enddate + "'  ";
			}
			

			// "All" still appends LIKE '%' to keep the clause uniform. In SQL that excludes rows
			// where the column is NULL.
			if (lstOwner.SelectedItem.Text=="All")
				SQLWhere = SQLWhere + " AND workflow_request.AssignedTo LIKE  '%'";
			else
				SQLWhere = SQLWhere + " AND workflow_request.AssignedTo = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstOwner.SelectedItem.Text) + "'";
			
			if (lstPriority.SelectedItem.Text=="All")
				SQLWhere = SQLWhere + " AND workflow_request.Priority LIKE  '%'";
			else
				SQLWhere = SQLWhere + " AND workflow_request.Priority = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstPriority.SelectedItem.Text) + "'";
			
			if (lstRequestType.SelectedItem.Text=="All")
				SQLWhere = SQLWhere + " AND workflow_request.RequestType LIKE  '%'";
			else
				SQLWhere = SQLWhere + " AND workflow_request.RequestType = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstRequestType.SelectedItem.Text) + "'";
			
			if (lstRequestor.SelectedItem.Text=="All")
				SQLWhere = SQLWhere + " AND workflow_request.Requestor LIKE  '%'";
			else
				SQLWhere = SQLWhere + " AND workflow_request.Requestor = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstRequestor.SelectedItem.Text) + "'";
			
			// "Open" means any status other than 100, Complete or Pending, or the literal Open.
			// "Complete" means 100 or Complete. The last branch compares the selected item's
			// Value, whereas the other filters use Text.
			if (lstStatus.SelectedItem.Text=="All")
				SQLWhere = SQLWhere + " AND workflow_request.Status LIKE '%' ";
			else if (lstStatus.SelectedItem.Text=="Open")
				SQLWhere = SQLWhere + " AND ((workflow_request.status <> '100' and workflow_request.status <> 'Complete' and workflow_request.status <> 'Pending') or workflow_request.status = 'Open') ";
			else if (lstStatus.SelectedItem.Text=="Complete")
				SQLWhere = SQLWhere + " AND ((workflow_request.status = '100' OR workflow_request.status = 'Complete') and workflow_request.status <> 'Pending' and workflow_request.status <> 'Open' ) ";
			else if (lstStatus.SelectedItem.Text=="Nearing Due Date")
				SQLWhere = SQLWhere + " AND DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) <= 0";
			else if (lstStatus.SelectedItem.Text=="Past Due")
				SQLWhere = SQLWhere + "AND DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) > 0";
			else
				SQLWhere = SQLWhere + " AND workflow_request.Status = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(lstStatus.SelectedItem.Value) + "'";

			SQLString = "select * from workflow_request "  + SQLWhere ;
			
			// Uses the same join as the first load, so the grid columns and the sort fields match.
			SQLString = "select *,Projectname from workflow_request LEFT OUTER JOIN pm_project ON pm_project.projectid = workflow_request.projectid  " + SQLWhere;
			
			
			// Saved before binding so dg_SortClick appends its ORDER BY to this filtered query.
			this.ViewState["SQL"] = SQLString;
			
			//	pull the results into the data object.
			myReader = MyData.FillDataReader(SQLString);
			
			// bind the results to the data grid
			dg.DataSource = myReader;
			dg.DataBind();
			// close the object and thank the framework
			myReader.Close();
			// Checked after binding because the reader gives no row count up front.
			if (dg.Items.Count == 0)
			{
				litForms.Text = "<table cellpadding=4 width=100%><tr><td><font style='font-family:verdana;font-size:11px;color:black'>&nbsp;&nbsp;&nbsp;No results found.</font></td></tr></table>";
			}

		}
		/// <summary>
		/// Filters apply only when Go is clicked. Page_Load runs first and rebuilds the date
		/// literals from the posted values.
		/// </summary>
		private void cmdGo_Click(object sender, System.EventArgs e)
		{
			FillGrid();
		}
		
		/// <summary>
		/// Only data rows are touched, not header or footer. A cell 10 value outside the four named
		/// statuses is treated as a percentage, so "40" shows as "40%".
		/// </summary>
		public void SetItem (Object sender, DataGridItemEventArgs e)
		{
			if((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
				if (((TableRow)(e.Item)).Cells[10].Text !="Open" && ((TableRow)(e.Item)).Cells[10].Text !="Complete" && ((TableRow)(e.Item)).Cells[10].Text !="Pending" && ((TableRow)(e.Item)).Cells[10].Text !="Assigned") ((TableRow)(e.Item)).Cells[10].Text = ((TableRow)(e.Item)).Cells[10].Text + "%";
		}
		
		/// <summary>
		/// Sorts the last saved query. The direction is shared by all columns, so clicking a
		/// different column still flips it.
		/// </summary>
		public void dg_SortClick(object sender, System.Web.UI.WebControls.DataGridSortCommandEventArgs e) 
		{
			string NewSQL;
			clsDatabaseStuff MyData= new clsDatabaseStuff();
			MySql.Data.MySqlClient.MySqlDataReader myReader;

			try
			{
	
				// On the first sort ViewState["Sort"] is null, so ToString throws and the catch
				// starts at ASC.
				if (this.ViewState["Sort"].ToString() == "DESC") 
				{
					NewSQL =  this.ViewState["SQL"] + " ORDER BY " + e.SortExpression +" ASC";
					this.ViewState["Sort"] = "ASC";
				}
				else
				{
					NewSQL =  this.ViewState["SQL"] + " ORDER BY " + e.SortExpression +" DESC";
					this.ViewState["Sort"] = "DESC";
				}
			}
			catch (Exception)
			{
				NewSQL =  this.ViewState["SQL"] + " ORDER BY " + e.SortExpression + " ASC";
				this.ViewState["Sort"] = "ASC";
			}
			// ViewState["SQL"] itself is never changed here, so ORDER BY clauses don't pile up
			// across clicks.
			myReader = MyData.FillDataReader(NewSQL);
			dg.DataSource = myReader;
			dg.DataBind();
			myReader.Close();
		}
		/// <summary>
		/// Only the exact text "100" gets the checked image; any other value, including null, gets
		/// the attention image.
		/// </summary>
		public string GetStatus(string s)
		{
			if(s == "100")
				return "<IMG alt='' src='graphics/checked.gif' border='0'>";
			else
				return "<IMG alt='' src='graphics/attn.gif' border='0'>";
		}
		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent hooks up Load and the Go click before base.OnInit runs.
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
			this.Load += new System.EventHandler(this.Page_Load);
			this.cmdGo.Click += new System.EventHandler(this.cmdGo_Click);


		}
		#endregion
}
}
