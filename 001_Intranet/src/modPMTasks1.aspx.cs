/*
 * Lists one project's tasks from workflow_request in a DataGrid, with per-task counts of
 * attachments and deliverables, and lets the user filter, sort and delete them. Page_Load finds
 * the user's level from the UserID request value and keeps level and name in ViewState. When
 * asked, it runs a delete cascade for a task. On first load it binds the grid, the calendar ranges
 * and the client and owner lists. cmdGo_Click builds a WHERE clause from the filter controls,
 * saves it in ViewState["SQLWhere"] and rebinds, and dg_SortClick reuses that saved clause so a
 * sort keeps the last filter. SetItem adjusts per-row controls from the saved level, and GetStatus
 * and GetStatusPercent turn raw status values into display text.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MySql.Data.MySqlClient;


namespace Intranet
{
	/// <summary>
	/// Code-behind page; the protected control fields are bound by ASP.NET to the server controls
	/// of the same IDs in the page markup.
	/// </summary>
	public class modPMTasks1 : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button cmdNew;
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Literal litForms;
		protected System.Web.UI.WebControls.Literal litJS;
		protected System.Web.UI.WebControls.Literal litStartDate_begin;
		protected System.Web.UI.WebControls.Literal litStartDate_end;
		protected System.Web.UI.WebControls.Literal litDueDate_begin;
		protected System.Web.UI.WebControls.Literal litDueDate_end;
		protected System.Web.UI.WebControls.DropDownList lstClient;
		protected System.Web.UI.WebControls.DropDownList lstStatus;
		/// <summary>
		/// Filter clause built by cmdGo_Click. The field starts empty on every request, so it is
		/// also persisted in ViewState["SQLWhere"] for later sort postbacks.
		/// </summary>
		public string SQLWhere="";
		protected System.Web.UI.WebControls.Button cmdGo;
		protected System.Web.UI.WebControls.DropDownList lstOwner;
		protected System.Web.UI.WebControls.Label lblClientName;
		protected System.Web.UI.WebControls.Label lblProjectName;
	
		/// <summary>
		/// Reduces request text to a plain integer string before it is concatenated into SQL.
		/// TryParse leaves the number at 0 on failure, so "12" gives "12", while "abc", null or
		/// "12;x" give "0".
		/// </summary>
		private static string ToSqlNumber(string value)
		{
			long number;
			long.TryParse(value, out number);
			return number.ToString();
		}

		/// <summary>
		/// Reformats a posted date as unpadded month-day-year for the DateInput script calls, e.g.
		/// "2009-03-07" becomes "3-7-2009". Unparseable or null input gives "", so the calendar
		/// gets an empty initial value.
		/// </summary>
		private static string ToJsDate(string value)
		{
			DateTime date;
			if (DateTime.TryParse(value, out date))
				return date.Month + "-" + date.Day + "-" + date.Year;
			return "";
		}

		/// <summary>
		/// Runs on every request, including postbacks, before cmdGo_Click or dg_SortClick. The
		/// ViewState user level it stores is therefore already set when those handlers rebind the
		/// grid and SetItem reads it.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			//declarations
			MySql.Data.MySqlClient.MySqlDataReader dr;
			clsDatabaseStuff ods = new clsDatabaseStuff();			
			string sql="";
			
			// Cleared here so the "No results found" message only appears when cmdGo_Click sets it
			// during this same request.
			litForms.Text="";
			
			//get user type
			string userid = Request["UserID"];
			string usertype="";
			string username="";

			// The "admin" check ignores case, but the "guest" prefix check does not. Both skip the
			// database lookup, and admin ends with an empty username.
			if (userid.ToLower() =="admin")
				usertype="Power User";
			else if (userid.StartsWith("guest"))
			{	
				usertype="Read Only";
				username="Guest";
			}
			else
			{
				// A level is found only for ids present in both user_info and pm_users. The id is
				// escaped with MySqlHelper.EscapeString before it is quoted into the query.
				sql="select fname,lname,userlevel from user_info,pm_users where user_info.userid = pm_users.userid and  user_info.userid = '" + MySqlHelper.EscapeString(userid)+ "'";
				dr = ods.FillDataReader(sql);
				if (dr.Read())
				{
					usertype = dr["userlevel"].ToString();
					username = dr["fname"].ToString() + ' '+dr["lname"].ToString();
					// Both columns are shown once a row is found, and the level checks below then
					// narrow them. Read Only and User hide column 16, and Power User keeps both.
					// Any other level string leaves both visible.
					dg.Columns[15].Visible = true;
					dg.Columns[16].Visible = true;
				}
				else
				{
					usertype="Read Only";
					username="Guest";
					// Ids without a pm_users row are treated as Read Only guests, and this script
					// hides the cmdAddTask element on the client.
					this.litJS.Text = "<script>document.Form1.cmdAddTask.style.display='none'</script>";
				}	
				if (usertype=="Read Only")
				{
					litJS.Text = "<script>document.Form1.cmdAddTask.style.display='none'</script>";
					dg.Columns[15].Visible = true;
					dg.Columns[16].Visible = false;
				}
				else if (usertype=="User")
				{
					dg.Columns[15].Visible = true;
					dg.Columns[16].Visible = false;
				}
				else if (usertype=="Power User")
				{
					dg.Columns[15].Visible = true;
					dg.Columns[16].Visible = true;
				}
				dr.Close();	
			}
			// Kept in ViewState so SetItem and later postbacks can read the level and name without
			// querying the user tables again.
			this.ViewState["usertype"] = usertype;	
			this.ViewState["username"] = username;	

			//if deleteTask then delete all attachments and deliverables and workflow references
			if (Request["fn"] == "deleteTask" && usertype == "Power User")
			{
				sql="delete from  workflow_request where requestid = " +  ToSqlNumber(Request["ID"]) ;
				try{ods.ExecuteSQL(sql);}catch(Exception ex){}
				
				sql="delete from pm_task_attachment where taskid = " +  ToSqlNumber(Request["ID"]) ;
				try{ods.ExecuteSQL(sql);}catch(Exception ex){}
				
				sql="delete from  workflow_RequestHistory where requestid = " +  ToSqlNumber(Request["ID"]) ;
				try{ods.ExecuteSQL(sql);}catch(Exception ex){}
				
				sql="delete from  workflow_RequestNotes where requestid = " +  ToSqlNumber(Request["ID"]) ;
				try{ods.ExecuteSQL(sql);}catch(Exception ex){}
				
				// This must run before pm_deliverables is cleared, because its subquery finds the
				// deliverable ids through that table.
				sql="delete from pm_deliverable_attachment 	where deliverableid in" +
					"(select deliverableid from pm_deliverables where taskid = " + ToSqlNumber(Request["ID"]) +")";
				try{ods.ExecuteSQL(sql);}catch(Exception ex){}
				
				sql="delete from pm_deliverables where taskid = " +  ToSqlNumber(Request["ID"]) ;
				try{ods.ExecuteSQL(sql);}catch(Exception ex){}
				
			}

			// First load only. On postbacks the grid and lists keep their contents through
			// ViewState, and only cmdGo_Click or dg_SortClick rebind the grid.
			if (!IsPostBack)
			{
				// Decoding before encoding keeps an already-encoded value from being encoded
				// twice, e.g. "A&amp;B" renders as "A&B".
				lblClientName.Text = Server.HtmlEncode(Server.HtmlDecode(Request["ClientName"]));
				lblProjectName.Text = Server.HtmlEncode(Server.HtmlDecode(Request["ProjectName"]));

				// Both left joins multiply rows, so COUNT(DISTINCT) keeps the counts right: 2
				// attachments and 3 deliverables give 6 joined rows, but ACount 2 and DCount 3.
				// Zero datetimes are replaced by a literal date string. The project test sits in
				// HAVING, applied to the grouped ProjectID.
				sql="SELECT COUNT(Distinct pm_task_attachment.AttachmentID) AS ACount,  COUNT(distinct pm_deliverables.DeliverableID) AS DCount,  workflow_request.RequestID AS TaskID, workflow_request.ProjectID,   "; 
				sql = sql+"workflow_request.Subject as TaskDesc,  if(workflow_request.RequestDate='0000-00-00 00:00:00','01/01/2008',date_format(workflow_request.RequestDate,'%m/%d/%Y')) as startdate, ";
				sql = sql+"if(workflow_request.DeploymentDate='0000-00-00 00:00:00','01/01/2008',date_format(workflow_request.DeploymentDate,'%m/%d/%Y')) as duedate,  ";
				sql = sql+"workflow_request.AssignedTo as Owner, '' As OwnerOther,  workflow_request.Status, '' as ScopeAdherence,  ";
				sql = sql+"RequestType,  '' as ScheduleAdherence,  '' as BudgetAdherence,  '' as ChangeOrder, workflow_request.Priority, ";
				sql = sql+"workflow_request.Notes As Comments FROM workflow_request  LEFT OUTER JOIN pm_deliverables ON workflow_request.requestID = pm_deliverables.TaskID  ";
				sql = sql+"LEFT OUTER JOIN pm_task_attachment ON workflow_request.RequestID = pm_task_attachment.TaskID ";
				sql = sql+"GROUP BY workflow_request.requestID, workflow_request.ProjectID,  workflow_request.Subject, workflow_request.RequestDate,workflow_request.DeploymentDate,  ";
				sql = sql+"			workflow_request.AssignedTo, workflow_request.Status, workflow_request.Priority,Notes  ";
				sql = sql+"HAVING      (workflow_request.ProjectID = " +ToSqlNumber(Request["projectid"]) + ")";
				
				// The grid reads straight from the open reader during DataBind, so the reader may
				// only be closed after binding.
				dr = ods.FillDataReader(sql);
				dg.DataSource = dr;	
				dg.DataBind();
				dr.Close();
			
				//compute date ranges for calendar controls
				sql="select min(requestdate) as minstart,max(requestdate) as maxstart, min(deploymentdate) as mindue,max(deploymentdate) as maxdue from workflow_request where requestdate <> '0000-00-00 00:00:00' and deploymentdate <> '0000-00-00 00:00:00'";
				dr = ods.FillDataReader(sql);	
				string sd_begin="";
				string sd_end="";
				string dd_begin="";
				string dd_end="";
				// An aggregate query returns one row even when nothing matches. Its values are
				// then NULL, Convert.ToDateTime of DBNull throws, and each catch supplies its
				// fixed default.
				dr.Read();
				
				// The start range is widened by one day on each side, while the due range is not.
				// For example, a minstart of 7 Mar 2009 gives "3-6-2009".
				try{DateTime eTest1 = Convert.ToDateTime(dr["minstart"]).AddDays(-1);
					sd_begin = eTest1.Month +"-"+eTest1.Day +"-"+eTest1.Year;}
				catch(Exception err1){sd_begin="01-01-2000";}

				try{DateTime eTest2 = Convert.ToDateTime(dr["maxstart"]).AddDays(1);
					sd_end = eTest2.Month +"-"+eTest2.Day +"-"+eTest2.Year;}
				catch(Exception err2){sd_end="01-01-2010";}

				try{DateTime eTest3 = Convert.ToDateTime(dr["mindue"]);
					dd_begin = eTest3.Month +"-"+eTest3.Day +"-"+eTest3.Year;}
				catch(Exception err3){dd_begin="01-01-2000";}

				try{DateTime eTest4 = Convert.ToDateTime(dr["maxdue"]);
					dd_end = eTest4.Month +"-"+eTest4.Day +"-"+eTest4.Year;}
				catch(Exception err4){dd_end="01-01-2010";}
	
				dr.Close();
				
				// Each literal emits a DateInput script call whose field name matches the Request
				// key read back on postback, with the computed initial date.
				litStartDate_begin.Text="DateInput('startdate_begin', true, 'MM-DD-YYYY','"+sd_begin+"')";
				litStartDate_end.Text="DateInput('startdate_end', true, 'MM-DD-YYYY','"+sd_end+"')";
				litDueDate_begin.Text="DateInput('duedate_begin', true, 'MM-DD-YYYY','"+dd_begin+"')";
				litDueDate_end.Text="DateInput('duedate_end', true, 'MM-DD-YYYY','"+dd_end+"')";
		
				//client list
				sql="select clientid,clientname from pm_client order by ClientName";
				dr = ods.FillDataReader(sql);	
				lstClient.DataSource = dr;		
				lstClient.DataTextField="clientname";
				lstClient.DataValueField="clientid";		
				lstClient.DataBind();
				dr.Close();			
	
				//owners
				//get the local name of users as they are in pm_users.
				sql = "select concat(fname,' ',lname) as name from user_info,pm_users where user_info.userid = pm_users.userid";
				dr = ods.FillDataReader(sql);	
				lstOwner.DataSource = dr;		
				lstOwner.DataTextField = "name";
				lstOwner.DataValueField = "name";	
				lstOwner.DataBind();
				dr.Close();
				// "All" is inserted at index 0 after DataBind, so it is the first and default
				// choice and the binding does not replace it.
				lstOwner.Items.Insert(0, "All");
			
			}
			else
			{
				//set calendars on next load
				this.litStartDate_begin.Text="DateInput('startdate_begin', true, 'MM-DD-YYYY','"+ToJsDate(Request["startdate_begin"])+"')";
				this.litStartDate_end.Text="DateInput('startdate_end', true, 'MM-DD-YYYY','"+ToJsDate(Request["startdate_end"])+"')";
				this.litDueDate_begin.Text="DateInput('duedate_begin', true, 'MM-DD-YYYY','"+ToJsDate(Request["duedate_begin"])+"')";
				this.litDueDate_end.Text="DateInput('duedate_end', true, 'MM-DD-YYYY','"+ToJsDate(Request["duedate_end"])+"')";
			}	
		}
		#region Web Form Designer generated code
		/// <summary>
		/// Handlers are wired by InitializeComponent before base.OnInit, so Load and the cmdGo
		/// click are attached before the page lifecycle continues.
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

		/// <summary>
		/// Runs after Page_Load on the Go postback. A posted date that Convert.ToDateTime cannot
		/// parse throws a FormatException out of this handler.
		/// </summary>
		private void cmdGo_Click(object sender, System.EventArgs e)
		{
			//set stuff up
			MySql.Data.MySqlClient.MySqlDataReader dr;
			clsDatabaseStuff ods = new clsDatabaseStuff();			
			string sql="";
			SQLWhere="";
			

			DateTime d = Convert.ToDateTime(Request["startdate_begin"]);
			// Dates are rebuilt as unpadded year-month-day text for the quoted SQL comparison,
			// e.g. 7 Mar 2009 becomes "2009-3-7".
			string d1 = d.Year + "-" +d.Month  +"-" +d.Day;
			DateTime y = Convert.ToDateTime(Request["startdate_end"]);
			string d2 = y.Year + "-" +y.Month  +"-" +y.Day;
			SQLWhere = " WHERE workflow_request.RequestDate Between '" +d1 +"' and '"+d2 +"'  ";
			
			DateTime d3 = Convert.ToDateTime(Request["duedate_begin"]);
			string d4 = d3.Year + "-" +d3.Month  +"-" +d3.Day;
			DateTime d5 = Convert.ToDateTime(Request["duedate_end"]);
			string d6 = d5.Year + "-" +d5.Month  +"-" +d5.Day;
			SQLWhere = SQLWhere + " AND workflow_request.DeploymentDate Between '" +d4 +"' and '"+d6 +"'  ";
			
			// The "All" choice uses LIKE '%', which matches any non-NULL AssignedTo. Any other
			// owner is escaped and matched exactly.
			if (lstOwner.SelectedItem.Text == "All")
				SQLWhere = SQLWhere + " AND workflow_request.AssignedTo LIKE  '%'" ;
			else
				SQLWhere = SQLWhere + " AND workflow_request.AssignedTo = '" +MySqlHelper.EscapeString(lstOwner.SelectedItem.Text) +"'" ;
			
			//set up dropdown
			if (lstStatus.SelectedItem.Text == "All")
				SQLWhere = SQLWhere + " AND workflow_request.Status LIKE '%' ";
			else if (lstStatus.SelectedItem.Text =="All Open")
				SQLWhere = SQLWhere + " AND (workflow_request.status <> '100' AND workflow_request.status <> 'Complete')";
			else if (lstStatus.SelectedItem.Text == "All Completed")
				SQLWhere = SQLWhere +" AND (workflow_request.status = '100' OR workflow_request.status = 'Complete')";			
				//results to display are between 28 days before the due date or past due
			else if (lstStatus.SelectedItem.Text =="Nearing Due Date")
				SQLWhere = SQLWhere + " AND DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) <= 0";
			else if (lstStatus.SelectedItem.Text == "Past Due")
				SQLWhere = SQLWhere + "AND DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) > 0";
			else
				SQLWhere = SQLWhere + " AND workflow_request.Status = '" +MySqlHelper.EscapeString(lstStatus.SelectedItem.Value)+"'";
			
			// Same columns as the first-load query, but SQLWhere sits between the joins and GROUP
			// BY, so it filters joined rows before grouping. The project test stays in HAVING.
			sql="SELECT COUNT(Distinct pm_task_attachment.AttachmentID) AS ACount,  COUNT(distinct pm_deliverables.DeliverableID) AS DCount,  workflow_request.RequestID AS TaskID, workflow_request.ProjectID,   "; 
			sql = sql+"workflow_request.Subject as TaskDesc,  if(workflow_request.RequestDate='0000-00-00 00:00:00','01/01/2008',date_format(workflow_request.RequestDate,'%m/%d/%Y')) as startdate, ";
			sql = sql+"if(workflow_request.DeploymentDate='0000-00-00 00:00:00','01/01/2008',date_format(workflow_request.DeploymentDate,'%m/%d/%Y')) as duedate,  ";
			sql = sql+"workflow_request.AssignedTo as Owner, '' As OwnerOther,  workflow_request.Status, '' as ScopeAdherence,  ";
			sql = sql+"'' as ScheduleAdherence,  '' as BudgetAdherence,RequestType,  '' as ChangeOrder, workflow_request.Priority, ";
			sql = sql+"workflow_request.Notes As Comments FROM workflow_request  LEFT OUTER JOIN pm_deliverables ON workflow_request.requestID = pm_deliverables.TaskID    "; 
			sql = sql+"LEFT OUTER JOIN pm_task_attachment ON workflow_request.RequestID = pm_task_attachment.TaskID ";
			sql = sql+SQLWhere +" ";
			sql = sql+"GROUP BY workflow_request.requestID, workflow_request.ProjectID,  workflow_request.Subject, workflow_request.RequestDate,workflow_request.DeploymentDate,  ";
			sql = sql+"			workflow_request.AssignedTo, workflow_request.Status, workflow_request.Priority,Notes  ";
			sql = sql+"HAVING      (workflow_request.ProjectID = " +ToSqlNumber(Request["projectid"]) + ")";					
		
			// Saved for dg_SortClick. Before any Go click this ViewState entry is null, which
			// concatenates as empty text, so sorting then lists all of the project's tasks.
			this.ViewState["SQLWhere"] = SQLWhere;

			dr = ods.FillDataReader(sql);
			dg.DataSource = dr;	
			dg.DataBind();		
			dr.Close();	
		
			// dg.Items counts only bound data rows, so zero means the filter matched nothing.
			if (dg.Items.Count==0)
				litForms.Text = "<table cellpadding=4 width=100%>" +
					"<tr>" +
					"<td><font style='font-family:verdana;font-size:11px;color:black'>&nbsp;&nbsp;&nbsp;No results found.</font></td></tr></table>";
		}
		
		/// <summary>
		/// Only data rows are touched; header and footer rows are skipped. For "User", a row whose
		/// cell 8 text differs from the stored username shows control 1 of cell 15 and hides
		/// control 1 of cell 16. Rows matching the name keep their defaults. "Guest" and "Power
		/// User" show both.
		/// </summary>
		public void SetItem(object sender, DataGridItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) 
			{      
				if (this.ViewState["usertype"].ToString()=="User")
				{
					if (this.ViewState["username"].ToString() != e.Item.Cells[8].Text)
					{
						e.Item.Cells[15].Controls[1].Visible = true;
						e.Item.Cells[16].Controls[1].Visible = false;
					} 
				} 
				else if (this.ViewState["usertype"].ToString()=="Guest")
				{
					e.Item.Cells[15].Controls[1].Visible = true;
					e.Item.Cells[16].Controls[1].Visible = true;
				} 
				else if (this.ViewState["usertype"].ToString()=="Power User")
				{
					e.Item.Cells[15].Controls[1].Visible = true;
					e.Item.Cells[16].Controls[1].Visible = true;
				} 
			}
		}

		/// <summary>
		/// The sort direction flips on every header click, whichever column is clicked. On the
		/// first click ViewState["Sort"] is null, ToString throws, and the catch sorts ascending.
		/// After that the order alternates DESC, ASC and so on. For example, clicking column A
		/// gives ASC, then clicking column B gives DESC.
		/// </summary>
		public void dg_SortClick(object sender, DataGridSortCommandEventArgs e)
		{
			MySql.Data.MySqlClient.MySqlDataReader dr;								
			String sql;
			clsDatabaseStuff ods = new clsDatabaseStuff();						
			try
			{
				if(this.ViewState["Sort"].ToString() == "DESC")
				{
					sql="SELECT COUNT(Distinct pm_task_attachment.AttachmentID) AS ACount,  COUNT(distinct pm_deliverables.DeliverableID) AS DCount,  workflow_request.RequestID AS TaskID, workflow_request.ProjectID,   "; 
					sql = sql+"workflow_request.Subject as TaskDesc,  if(workflow_request.RequestDate='0000-00-00 00:00:00','01/01/2008',date_format(workflow_request.RequestDate,'%m/%d/%Y')) as startdate, ";
					sql = sql+"if(workflow_request.DeploymentDate='0000-00-00 00:00:00','01/01/2008',date_format(workflow_request.DeploymentDate,'%m/%d/%Y')) as duedate,  ";
					sql = sql+"workflow_request.AssignedTo as Owner, '' As OwnerOther,  workflow_request.Status, '' as ScopeAdherence,  '' as ScheduleAdherence,  ";
					sql = sql+"'' as BudgetAdherence,RequestType,  '' as ChangeOrder, workflow_request.Priority, workflow_request.Notes As Comments FROM workflow_request  ";
					sql = sql+"LEFT OUTER JOIN pm_deliverables ON workflow_request.requestID = pm_deliverables.TaskID    ";
					sql = sql+"LEFT OUTER JOIN pm_task_attachment ON workflow_request.RequestID = pm_task_attachment.TaskID ";	
					// Reusing the clause saved by cmdGo_Click keeps the current filter when the
					// order changes.
					sql = sql+this.ViewState["SQLWhere"] + " ";
					sql = sql+"GROUP BY workflow_request.requestID, workflow_request.ProjectID,  workflow_request.Subject, workflow_request.RequestDate,workflow_request.DeploymentDate,  ";
					sql = sql+"			workflow_request.AssignedTo, workflow_request.Status, workflow_request.Priority,Notes   ";
					sql = sql+"HAVING      (workflow_request.ProjectID = " +ToSqlNumber(Request["projectid"]) + ")" +   		
						" ORDER BY " + e.SortExpression + " ASC";
					this.ViewState["Sort"] = "ASC";
				}
				else 
				{
					sql="SELECT COUNT(Distinct pm_task_attachment.AttachmentID) AS ACount,  COUNT(distinct pm_deliverables.DeliverableID) AS DCount,  workflow_request.RequestID AS TaskID, workflow_request.ProjectID,   "; 
					sql = sql+"workflow_request.Subject as TaskDesc,  if(workflow_request.RequestDate='0000-00-00 00:00:00','01/01/2008',date_format(workflow_request.RequestDate,'%m/%d/%Y')) as startdate, ";
					sql = sql+"if(workflow_request.DeploymentDate='0000-00-00 00:00:00','01/01/2008',date_format(workflow_request.DeploymentDate,'%m/%d/%Y')) as duedate,  ";
					sql = sql+"workflow_request.AssignedTo as Owner, '' As OwnerOther,  workflow_request.Status, '' as ScopeAdherence,  '' as ScheduleAdherence,  ";
					sql = sql+"'' as BudgetAdherence,RequestType,  '' as ChangeOrder, workflow_request.Priority, workflow_request.Notes As Comments FROM workflow_request  ";
					sql = sql+"LEFT OUTER JOIN pm_deliverables ON workflow_request.requestID = pm_deliverables.TaskID    ";
					sql = sql+"LEFT OUTER JOIN pm_task_attachment ON workflow_request.RequestID = pm_task_attachment.TaskID ";	
					sql = sql+this.ViewState["SQLWhere"] + " ";
					sql = sql+"GROUP BY workflow_request.requestID, workflow_request.ProjectID,  workflow_request.Subject, workflow_request.RequestDate,workflow_request.DeploymentDate,  ";
					sql = sql+"			workflow_request.AssignedTo, workflow_request.Status, workflow_request.Priority,Notes   ";
					sql = sql+"HAVING      (workflow_request.ProjectID = " +ToSqlNumber(Request["projectid"]) + ")"  + 		
						" ORDER BY " +e.SortExpression + " DESC";

					this.ViewState["Sort"] = "DESC";
				}
			}
			catch(Exception ex)
			{
				sql="SELECT COUNT(Distinct pm_task_attachment.AttachmentID) AS ACount,  COUNT(distinct pm_deliverables.DeliverableID) AS DCount,  workflow_request.RequestID AS TaskID, workflow_request.ProjectID,   "; 
				sql = sql+"workflow_request.Subject as TaskDesc,  if(workflow_request.RequestDate='0000-00-00 00:00:00','01/01/2008',date_format(workflow_request.RequestDate,'%m/%d/%Y')) as startdate, ";
				sql = sql+"if(workflow_request.DeploymentDate='0000-00-00 00:00:00','01/01/2008',date_format(workflow_request.DeploymentDate,'%m/%d/%Y')) as duedate,  ";
				sql = sql+"workflow_request.AssignedTo as Owner, '' As OwnerOther,  workflow_request.Status, '' as ScopeAdherence,  '' as ScheduleAdherence,  ";
				sql = sql+"'' as BudgetAdherence,RequestType,  '' as ChangeOrder, workflow_request.Priority, workflow_request.Notes As Comments FROM workflow_request  ";
				sql = sql+"LEFT OUTER JOIN pm_deliverables ON workflow_request.requestID = pm_deliverables.TaskID    ";
				sql = sql+"LEFT OUTER JOIN pm_task_attachment ON workflow_request.RequestID = pm_task_attachment.TaskID ";	
				sql = sql+this.ViewState["SQLWhere"] + " ";
				sql = sql+"GROUP BY workflow_request.requestID, workflow_request.ProjectID,  workflow_request.Subject, workflow_request.RequestDate,workflow_request.DeploymentDate,  ";
				sql = sql+"			workflow_request.AssignedTo, workflow_request.Status, workflow_request.Priority,Notes   ";
				sql = sql+"HAVING      (workflow_request.ProjectID = " +ToSqlNumber(Request["projectid"]) + ")"  +    		
					" ORDER BY " + e.SortExpression + " ASC";
				this.ViewState["Sort"] = "ASC";
			}
	
			// Whichever branch built sql, binding and closing follow the same reader pattern as
			// elsewhere on the page.
			dr = ods.FillDataReader(sql);
			dg.DataSource = dr;
		
			dg.DataBind();
			dr.Close();
		
		}

		#region Formatting functions
		/// <summary>
		/// '100' or 'Complete' gives the checked image. Any other value, including an empty one,
		/// gives the attention image.
		/// </summary>
		public string GetStatus(string s){
			if (s == "100" || s == "Complete")
			{
				return "<IMG alt='' src='graphics/checked.gif' border='0'>";
			}
			else
			{
				return "<IMG alt='' src='graphics/attn.gif' border='0'>";
			}
		}
		
		/// <summary>
		/// For example, "75" becomes "75%", "" becomes "0%", and "Pending" is returned unchanged.
		/// </summary>
		public string GetStatusPercent(string projavgstatus){
			//handles edge cases where data
			//has been imported previously and there is no % format,
			//and old text entries
			if (projavgstatus =="")
				return "0%";
			else if(projavgstatus =="Open" || projavgstatus =="Complete" || projavgstatus =="Pending")
				return projavgstatus;
			else
				return projavgstatus+"%";
		}
		#endregion

	}//end class declaration
}//end namespace
