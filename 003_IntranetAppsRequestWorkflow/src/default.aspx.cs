/*
 * Lists workflow requests in a grid with filter drop-downs and date pickers, deletes a request
 * when asked, and re-sorts by a clicked column. Page_Load first handles a deleteRequest call from
 * a Power User. On the first load it works out the user's level, binds every request, seeds the
 * date pickers from the table's date range and fills the type, owner and requestor lists with
 * "All" at index 0. cmdGo_Click calls FillGrid, which builds a WHERE clause from the posted dates
 * and list choices. The full query is kept in ViewState["SQL"], so dg_SortClick can append ORDER
 * BY to whichever query is currently shown.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace IntranetApps.RequestWorkflow
{
	public class default1 : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button cmdNew;
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.Button Button1;
		/// <summary>
		/// FillGrid clears and rebuilds this field on each call.
		/// </summary>
		public string SQLWhere = "";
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
			clsDatabaseStuff obj = new clsDatabaseStuff(); 
			string sql="",usertype="";
			MySqlDataReader dr;  
			
			litForms.Text = ""; 

			// This check runs on every request, postbacks included, and before the listing is
			// built, so the grid never shows a request that was just deleted.
			if(Request["fn"] == "deleteRequest" && obj.IsPowerUser(Request["UserID"]))
			{   
				int requestId;
				// An ID that is not an integer skips all four deletes and shows no message.
				if(int.TryParse(Request["ID"], out requestId))
				{
					// Each of the four deletes opens its own connection. If one fails, the deletes
					// before it stay done: the request row first, then its attachment, history and
					// notes rows.
					sql = "delete from  workflow_request where requestid = " + requestId;
					obj.ExecuteSQL(sql); 
					sql = "delete from  workflow_requestattachments where requestid = " + requestId;
					obj.ExecuteSQL(sql);
					sql = "delete from  workflow_requesthistory where requestid = " + requestId;
					obj.ExecuteSQL(sql);
					sql = "delete from  workflow_requestnotes where requestid = " + requestId;
					obj.ExecuteSQL(sql); 
				}
			}
			 
			if (!IsPostBack)
			{  
				// ToString throws when UserID is missing from the request.
				string username = Request["UserID"].ToString();


				// For admin the grid's column visibility is left unchanged, so column 13 keeps its
				// markup setting.
				if(username == "admin")  usertype = "Power User";
				else
				{
					sql = "select fname,lname,userlevel from user_info,workflow_users " + 
						" where user_info.userid = workflow_users.userid " + 
						" and  user_info.userid = '" + MySqlHelper.EscapeString(username) + "'";  
					dr = obj.FillDataReader(sql); 
			
					// A user with no workflow_users row is treated as Read Only.
					if (dr.Read())
						usertype = dr["userlevel"].ToString();
					else usertype = "Read Only";

					if(usertype == "Read Only")
					{ 
						// Read Only hides both the add button and the edit button in the browser,
						// while User hides only the edit button. Grid column 13 is shown only to
						// Power User.
						litJS.Text = "<script>document.Form1.cmdAddRequest.style.display='none';cmdReqEdit.style.display='none'</script>";
						dg.Columns[13].Visible = false;
					}
					else if (usertype == "User")
					{ 
						litJS.Text = "<script>cmdReqEdit.style.display='none'</script>";
						dg.Columns[13].Visible = false;
					}
					else if(usertype == "Power User") dg.Columns[13].Visible = true;
					dr.Close();
 

				}
				this.ViewState["usertype"] = usertype;

				sql = "select * from workflow_request";
				// Storing the unfiltered query lets a sort click before any filtering still find
				// SQL to extend.
				this.ViewState["SQL"] = sql;
				dr = obj.FillDataReader(sql);
				dg.DataSource = dr;
				dg.DataBind();
				dr.Close();
					
				// Zero dates are excluded so they can't become the minimum. If no rows qualify,
				// the aggregates come back NULL, Convert.ToDateTime throws, and the matching catch
				// supplies its fixed fallback.
				sql = "select min(requestdate) as minstart,max(requestdate) as maxstart, min(deploymentdate) as mindue,max(deploymentdate) as maxdue from workflow_request where requestdate <> '0000-00-00 00:00:00' and deploymentdate <> '0000-00-00 00:00:00'";
				dr = obj.FillDataReader(sql); 
				dr.Read();

				string minreq="",maxreq="",mindeploy="",maxdeploy="";
				DateTime reqmin_date, reqmax_date,deploymin_date, deploymax_date;

				try
				{
					reqmin_date = Convert.ToDateTime(dr["minstart"]);
					// Month and day are not zero-padded here, unlike the padded fallback strings.
					minreq = reqmin_date.Month + "-" + reqmin_date.Day + "-" + reqmin_date.Year;
				}catch (Exception e1){minreq="01-01-2000";}

				try
				{
					reqmax_date = Convert.ToDateTime(dr["maxstart"]);
					maxreq = reqmax_date.Month + "-" + reqmax_date.Day + "-" + reqmax_date.Year;
				}catch (Exception e1){maxreq="01-01-2010";}

				try
				{ 
					deploymin_date = Convert.ToDateTime(dr["mindue"]);
					mindeploy = deploymin_date.Month + "-" + deploymin_date.Day + "-" + deploymin_date.Year; 
				}catch (Exception e1){mindeploy="01-01-2000";}

				try
				{ 
					deploymax_date = Convert.ToDateTime(dr["maxdue"]);
					maxdeploy = deploymax_date.Month + "-" + deploymax_date.Day + "-" + deploymax_date.Year;
				}catch (Exception e1){maxdeploy="01-01-2010";}
				 

				dr.Close(); 
				

				// Each literal becomes a DateInput call in the page script. Its last argument is
				// the picker's starting value.
				litStartDate_begin.Text = "DateInput('startdate_begin', true, 'MM-DD-YYYY','" + minreq + "')";
				litStartDate_end.Text = "DateInput('startdate_end', true, 'MM-DD-YYYY','" + maxreq + "')"; 
				litDueDate_begin.Text = "DateInput('duedate_begin', true, 'MM-DD-YYYY','" + mindeploy + "')";
				litDueDate_end.Text = "DateInput('duedate_end', true, 'MM-DD-YYYY','" + maxdeploy + "')"; 
				 
				sql = "select requesttype from workflow_requesttype order by requesttype";
				dr = obj.FillDataReader(sql); 
				lstRequestType.DataSource = dr;
				lstRequestType.DataTextField = "requesttype";
				lstRequestType.DataValueField = "requesttype"; 
				lstRequestType.DataBind(); 
				dr.Close(); 
				lstRequestType.Items.Insert(0,"All");

				// Owners are workflow users whose id contains neither admin nor guest, shown as
				// "fname lname". FillGrid compares this text with AssignedTo.
				sql = "select concat(user_info.fname,' ',user_info.lname) as name" +
					" from user_info,workflow_users" + 
					" where workflow_users.userid not like '%admin%'" +
					" and workflow_users.userid not like '%guest%' " + 
					" and user_info.userid = workflow_users.userid";
				dr = obj.FillDataReader(sql); 
				lstOwner.DataSource = dr;
				lstOwner.DataTextField = "name";
				lstOwner.DataValueField = "name"; 
				lstOwner.DataBind(); 
				dr.Close(); 
				lstOwner.Items.Insert(0,"All");

				// This is the same list as the owners list; FillGrid compares this one with
				// Requestor.
				sql = "select concat(user_info.fname,' ',user_info.lname) as name" +
					" from user_info,workflow_users" + 
					" where workflow_users.userid not like '%admin%'" +
					" and workflow_users.userid not like '%guest%' " +
					" and user_info.userid = workflow_users.userid";
				dr = obj.FillDataReader(sql); 
				lstRequestor.DataSource = dr;
				lstRequestor.DataTextField = "name";
				lstRequestor.DataValueField = "name"; 
				lstRequestor.DataBind(); 
				dr.Close(); 
				lstRequestor.Items.Insert(0,"All");              
			
			}
			  
			else
			{ 
				// On a postback the pickers are re-rendered with the posted values,
				// JavaScript-encoded because they sit inside a script string. The drop-downs keep
				// their items through ViewState.
				litStartDate_begin.Text = "DateInput('startdate_begin', true, 'MM-DD-YYYY','" + HttpUtility.JavaScriptStringEncode(Request["startdate_begin"]) + "')";
				litStartDate_end.Text = "DateInput('startdate_end', true, 'MM-DD-YYYY','" + HttpUtility.JavaScriptStringEncode(Request["startdate_end"]) + "')"; 
				litDueDate_begin.Text = "DateInput('duedate_begin', true, 'MM-DD-YYYY','" + HttpUtility.JavaScriptStringEncode(Request["duedate_begin"]) + "')";
				litDueDate_end.Text = "DateInput('duedate_end', true, 'MM-DD-YYYY','" + HttpUtility.JavaScriptStringEncode(Request["duedate_end"]) + "')";
				  
			} 
		}
		 
		public void FillGrid()
		{

			clsDatabaseStuff obj = new clsDatabaseStuff();
			string sql="";  
			 
			MySqlDataReader dr;
			 
			SQLWhere = "";

			DateTime tmpDate_begin,tmpDate_end;   
			string date_begin; string date_end;
			// Each range is widened by one day on both sides before the inclusive BETWEEN. For
			// example, a chosen range of the 10th to the 12th queries the 9th to the 13th. Both
			// ends are written as year-month-day without padding.
			tmpDate_begin =  Convert.ToDateTime(Request["startdate_begin"]).AddDays(-1);
			date_begin = tmpDate_begin.Year.ToString() + "-" +
				tmpDate_begin.Month.ToString()  + "-" +
				tmpDate_begin.Day.ToString();

			tmpDate_end =  Convert.ToDateTime(Request["startdate_end"]).AddDays(1);
			date_end = tmpDate_end.Year.ToString() + "-" +
				tmpDate_end.Month.ToString()  + "-" +
				tmpDate_end.Day.ToString();
			SQLWhere = " WHERE workflow_request.RequestDate Between '" + date_begin + "' and '" + date_end + "'  ";

			DateTime tmpDate_begin2,tmpDate_end2;   
			string date_begin2; string date_end2;
			tmpDate_begin2 =  Convert.ToDateTime(Request["duedate_begin"]).AddDays(-1);
			date_begin2 = tmpDate_begin2.Year.ToString() + "-" +
				tmpDate_begin2.Month.ToString()  + "-" +
				tmpDate_begin2.Day.ToString();

			tmpDate_end2 =  Convert.ToDateTime(Request["duedate_end"]).AddDays(1);
			date_end2 = tmpDate_end2.Year.ToString() + "-" +
				tmpDate_end2.Month.ToString()  + "-" +
				tmpDate_end2.Day.ToString();
			SQLWhere = SQLWhere + " AND workflow_request.DeploymentDate Between '" + date_begin2 + "' and '" + date_end2 + "'  ";

			
				 
			// Choosing "All" adds LIKE '%', which matches any non-NULL value. Rows with NULL in
			// that column are therefore dropped even when nothing is filtered.
			if(lstOwner.SelectedItem.Text == "All")
				SQLWhere += " AND workflow_request.AssignedTo LIKE  '%'";
			else   
				SQLWhere = SQLWhere + " AND workflow_request.AssignedTo = '" + MySqlHelper.EscapeString(lstOwner.SelectedItem.Text) + "'";

			if(lstPriority.SelectedItem.Text == "All")
				SQLWhere += " AND workflow_request.Priority LIKE  '%'";
			else   
				SQLWhere = SQLWhere + " AND workflow_request.Priority = '" + MySqlHelper.EscapeString(lstPriority.SelectedItem.Text) + "'";
 
			if(lstRequestType.SelectedItem.Text == "All")
				SQLWhere += " AND workflow_request.RequestType LIKE  '%'";
			else   
				SQLWhere = SQLWhere + " AND workflow_request.RequestType = '" + MySqlHelper.EscapeString(lstRequestType.SelectedItem.Text) + "'";

			if(lstRequestor.SelectedItem.Text == "All")
				SQLWhere += " AND workflow_request.Requestor LIKE  '%'";
			else   
				SQLWhere = SQLWhere + " AND workflow_request.Requestor = '" + MySqlHelper.EscapeString(lstRequestor.SelectedItem.Text) + "'";

			// Open matches any status other than 100, Complete or Pending, and Complete matches
			// 100 or Complete. DateDiff(now, due) above -28 and at most 0 means the request is due
			// today or within the next 27 days. For Past Due only the "> 0" condition matters. Any
			// other choice filters on the item's Value rather than its Text.
			if(lstStatus.SelectedItem.Text == "All") 
				SQLWhere += " AND workflow_request.Status LIKE '%' ";  
			else if(lstStatus.SelectedItem.Text == "Open") 
				SQLWhere += " AND ((workflow_request.status <> '100' and workflow_request.status <> 'Complete' and workflow_request.status <> 'Pending') or workflow_request.status = 'Open') ";
			else if(lstStatus.SelectedItem.Text == "Complete") 
				SQLWhere += " AND ((workflow_request.status = '100' OR workflow_request.status = 'Complete') and workflow_request.status <> 'Pending' and workflow_request.status <> 'Open' ) ";
			else if(lstStatus.SelectedItem.Text == "Nearing Due Date") 
				SQLWhere += " AND DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) <= 0";
			else if(lstStatus.SelectedItem.Text == "Past Due") 
				SQLWhere += "AND DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) > 0"; 
			else       
				SQLWhere = SQLWhere + " AND workflow_request.Status = '" + MySqlHelper.EscapeString(lstStatus.SelectedItem.Value) + "'";

			
			sql = "select * from workflow_request " + SQLWhere;  
			// Saving the filtered query means a later sort keeps the current filters.
			this.ViewState["SQL"] = sql;  
			dr = obj.FillDataReader(sql);
			dg.DataSource = dr;
			dg.DataBind();
			dr.Close(); 
			if(dg.Items.Count == 0) litForms.Text = "<table cellpadding=4 width=100%><tr><td><font style='font-family:verdana;font-size:11px;color:black'>&nbsp;&nbsp;&nbsp;No results found.</font></td></tr></table>";
			
		} 
	

		private void cmdGo_Click(object sender, System.EventArgs e)
		{
			FillGrid();
		}
		public void SetItem(object sender, DataGridItemEventArgs e)
		{
			// Only data rows are touched; header and footer rows are skipped. A status in cell 9
			// other than the four words is shown as a percentage, so 40 becomes "40%".
			if (e.Item.ItemType == ListItemType.Item||
				e.Item.ItemType == ListItemType.AlternatingItem )
			{
				if(e.Item.Cells[9].Text != "Open" && e.Item.Cells[9].Text != "Complete" && e.Item.Cells[9].Text != "Pending" && e.Item.Cells[9].Text != "Assigned")
					e.Item.Cells[9].Text = e.Item.Cells[9].Text + "%";
			}
		}  
		public void dg_SortClick(object sender, DataGridSortCommandEventArgs e)
		{
			clsDatabaseStuff obj = new clsDatabaseStuff();
			string sql;
			MySqlDataReader dr;

			try
			{
				// On the first sort ViewState["Sort"] is null, so ToString throws and the catch
				// sorts ascending. After that the direction flips on every click, whichever column
				// is clicked.
				if(this.ViewState["Sort"].ToString() == "DESC")
				{
					sql = this.ViewState["SQL"] + " ORDER BY " + e.SortExpression + " ASC";
					this.ViewState["Sort"] = "ASC";
				}else{
					sql = this.ViewState["SQL"] + " ORDER BY " + e.SortExpression + " DESC";
					this.ViewState["Sort"] = "DESC";
				}
			}catch(Exception e1){
				sql = this.ViewState["SQL"] + " ORDER BY " + e.SortExpression + " ASC";
				this.ViewState["Sort"] = "ASC";
			}

			dr = obj.FillDataReader(sql);
			dg.DataSource = dr;
			dg.DataBind();
			dr.Close();
		}
		 
		public string GetStatus(string s)
		{
			// Only the exact string "100" gets the checked image; every other value, including
			// words, gets the attention image.
			if(s == "100") 
				return "<IMG alt='' src='graphics/checked.gif' border='0'>";
			else
				return "<IMG alt='' src='graphics/attn.gif' border='0'>";
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load and cmdGo.Click handlers are
		/// attached before either event fires.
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
