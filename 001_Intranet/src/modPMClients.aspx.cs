/*
 * Lists clients with their projects as grouped HTML table rows and lets the caller filter that
 * list. Page_Load works out the caller's user level from the UserID request value (an admin name,
 * a guest prefix or a database lookup) and stores it in ViewState. It then runs any delete passed
 * in the fn value and, on first load only, fills the filter dropdowns, the date-picker scripts and
 * the full listing. Load runs before postback events, so cmdGo_Click reads a usertype already
 * written on the same request; it rebuilds the listing with WHERE and HAVING clauses taken from
 * the filters. GetStatus and GetStatusPercent turn the status column into cells.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;
namespace Intranet 
{
	/// <summary>
	/// Web Forms page whose handlers are bound in InitializeComponent. All list output is raw HTML
	/// text placed into Literal controls, not bound to the declared DataGrid.
	/// </summary>
	public class modPMClients : System.Web.UI.Page
	{
		protected HtmlForm Form1;
		
		
        protected System.Web.UI.WebControls.DataGrid dg;
        /// <summary>
        /// The date literals hold the text of a client-side DateInput call, not a date value; the
        /// page markup places that text inside a script.
        /// </summary>
        protected System.Web.UI.WebControls.Literal litForms2;
        protected System.Web.UI.WebControls.Literal litStartDate_begin;
        protected System.Web.UI.WebControls.Literal litStartDate_end;
        protected System.Web.UI.WebControls.Literal litDueDate_begin;
        protected System.Web.UI.WebControls.Literal litDueDate_end;
        protected System.Web.UI.WebControls.Button Button1;
        
		/// <summary>
		/// Receives every header and project row as one HTML string, which is rebuilt from empty on
		/// each render.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litForms;
        /// <summary>
        /// Holds a script block that hides toolbar buttons on Form1 for callers who may not use
        /// them; it stays empty for Power Users.
        /// </summary>
        protected System.Web.UI.WebControls.Literal litJS;
        protected System.Web.UI.WebControls.DropDownList lstClient;
        protected System.Web.UI.WebControls.DropDownList lstStatus;
        protected System.Web.UI.WebControls.Button cmdGo;
        protected System.Web.UI.WebControls.DropDownList lstOwner;
        protected System.Web.UI.WebControls.DropDownList lstType;
        protected System.Web.UI.WebControls.DropDownList lstRequestor;
		/// <summary>
		/// When checked, selects the unassigned-task view through a redirect; hidden for guests,
		/// User-level and read-only callers.
		/// </summary>
		protected System.Web.UI.WebControls.CheckBox chkUnassigned;
        	


		/// <summary>
		/// Runs on every request, postbacks included, so the user level and any delete are settled
		/// before cmdGo_Click or chkUnassigned_CheckedChanged runs.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			MySqlDataReader dr;
			clsDatabaseStuff ds = new clsDatabaseStuff();
			string strSQL="";
			long lngID;

			
		
			// Request's indexer searches the query string, the form, cookies and server variables
			// in turn. The value must be present, because ToLower is called on it below.
			string strUserID = Request["UserID"];
					
				
			
			string usertype="";
			string userfullname="";

            

			// "admin" is matched in any case and becomes a Power User with an empty full name,
			// without a database lookup. The guest test is case-sensitive and matches any id that
			// begins with "guest".
			if (strUserID.ToLower() == "admin")
			{
				usertype="Power User";
     				
			}
			else if (strUserID.StartsWith("guest"))
			{
				usertype="Guest";
				userfullname="Guest";
				chkUnassigned.Visible = false;
				// Guests lose the template, add-client and add-project buttons, which is the same
				// script the read-only branch writes.
				litJS.Text = "<script>document.Form1.cmdWFTemplates.style.display='none';document.Form1.cmdAddClient.style.display='none';document.Form1.cmdAddProject.style.display='none';</script>";
			}
			else
			{
     			// Joins the two user tables on userid and reads only the first matching row; the
     			// id is escaped before it is put into the literal.
     			strSQL="select fname,lname,userlevel from user_info,pm_users where user_info.userid = pm_users.userid and  user_info.userid = '" + MySqlHelper.EscapeString(strUserID) + "'";
				dr = ds.FillDataReader(strSQL);
     				   					
				if (dr.Read())
				{
					usertype=dr["userlevel"].ToString();
					userfullname=dr["fname"].ToString() + ' ' + dr["lname"].ToString();
					
					
					
					// A Power User keeps every control. A User hides the template and client
					// buttons but shows add-project. Any other userlevel text leaves litJS and
					// chkUnassigned as they are.
					if (usertype == "Power User")
					{
						// access everything
					}
					else if (usertype == "User")
					{
						// cannot add Clients
						chkUnassigned.Visible = false;
						litJS.Text = "<script>document.Form1.cmdWFTemplates.style.display='none';document.Form1.cmdAddClient.style.display='none';document.Form1.cmdAddProject.style.display='';</script>";
					}
				}
				else
				{
					// An id that matches no row is treated as Read Only and gets the guest
					// restrictions, but keeps its usertype so rows render with accessDenied
					// handlers.
					usertype="Read Only";
					userfullname="Guest";
					chkUnassigned.Visible = false;
					litJS.Text = "<script>document.Form1.cmdWFTemplates.style.display='none';document.Form1.cmdAddClient.style.display='none';document.Form1.cmdAddProject.style.display='none';</script>";
				}

				dr.Close();
     			
			}
	
			// Rewritten on every request; the row builders and cmdGo_Click decide which delete
			// links to show from this value.
			ViewState["usertype"] = usertype ;
			ViewState["username"] = userfullname;

			// A client delete needs all three of fn=deleteClient, Power User level and an ID that
			// parses as a long. Only the pm_Client row is removed; its projects stay and later
			// list under an empty client name.
			if (Request["fn"] == "deleteClient" && usertype == "Power User" && long.TryParse(Request["ID"], out lngID))
			{
				strSQL = "delete from  pm_Client where clientid = " + lngID;
				ds.ExecuteSQL(strSQL);
			}
			// Removes a project and its dependants. Tables keyed directly by projectid go first,
			// then tables found through workflow_request ids, and workflow_request itself goes
			// last because the subqueries select from it. Deleting it earlier would leave those
			// subqueries with nothing to match.
			if (Request["fn"] == "deleteProject" && usertype == "Power User" && long.TryParse(Request["ID"], out lngID))
			{
				strSQL = "delete from  pm_Project where projectid = " + lngID;
				ds.ExecuteSQL(strSQL);

				strSQL = "delete from pm_projectattachment where projectid = " + lngID;
				ds.ExecuteSQL(strSQL);

				strSQL = "delete from pm_projecthistory where projectid = " + lngID;
				ds.ExecuteSQL(strSQL);

				strSQL = "delete from pm_projectnotes where projectid = " + lngID;
				ds.ExecuteSQL(strSQL);

				strSQL = "delete from pm_team where projectid = " + lngID;
				ds.ExecuteSQL(strSQL);

				strSQL = "delete from pm_task_attachment where taskid in(select requestid from workflow_request where projectid = " + lngID + ")";
				ds.ExecuteSQL(strSQL);

				strSQL = "delete from workflow_requesthistory where requestid in(select requestid from workflow_request where projectid = " + lngID + ")";
				ds.ExecuteSQL(strSQL);

				strSQL = "delete from workflow_requestnotes where requestid in(select requestid from workflow_request where projectid = " + lngID + ")";
				ds.ExecuteSQL(strSQL);

				// Deliverable attachments must go before deliverables because this subquery
				// selects from pm_deliverables.
				strSQL = "delete from pm_deliverable_attachment where deliverableid in(select deliverableid from pm_deliverables where taskid in(select requestid from workflow_request where projectid = " + lngID + "))";
                // Any exception from these two deliverable deletes is swallowed, so the
                // workflow_request delete below still runs.
                try
                {
                    ds.ExecuteSQL(strSQL);
                }
                catch (Exception)
                {
                }

				strSQL = "delete from pm_deliverables where taskid in(select requestid from workflow_request where projectid = " + lngID + ")";
                try
                {
                    ds.ExecuteSQL(strSQL);
                }
                catch (Exception)
                {
                }

				strSQL = "delete from workflow_request where projectID = " + lngID;
				ds.ExecuteSQL(strSQL);
				
				
				
			}
				
			// Dropdown items and the listing are built only on the first GET. On postback the
			// controls keep their items through ViewState, and only the date scripts are rebuilt.
			if (!IsPostBack)
			{
				
				
				// Dates range only over projects whose start and due dates are both non-zero, so
				// these default picker values span the real data.
				strSQL = "select min(startdate) as minstart,max(startdate) as maxstart, min(duedate) as mindue,max(duedate) as maxdue from pm_project where startdate <> '0000-00-00 00:00:00' and duedate <> '0000-00-00 00:00:00'";
				
				dr = ds.FillDataReader(strSQL);
				string startminDate="";
				string startmaxDate="";
				string duemindate="";
				string duemaxdate="";
				// An aggregate query without GROUP BY returns one row even over no projects, with
				// NULL columns. Convert.ToDateTime then throws on the DBNull, and the catch blocks
				// supply the fixed defaults.
				dr.Read();

				try
				{
					// The start range is widened by a day on each side, while due dates are used
					// as stored. Month and day are not zero-padded: a minimum start of 2008-03-01
					// becomes "2-29-2008".
					DateTime dt = System.Convert.ToDateTime(dr["minstart"]).AddDays(-1);
					startminDate = dt.Month + "-" + dt.Day + "-" + dt.Year;
				}
				catch(Exception ex)
				{
					startminDate  = "01-01-2000";
				}
				try
				{
					DateTime dt = System.Convert.ToDateTime(dr["maxstart"]).AddDays(1);
					startmaxDate = dt.Month + "-" + dt.Day + "-" + dt.Year;
				}
				catch(Exception ex)
				{
					startmaxDate  = "01-01-2010";
				}

				try
				{
					DateTime dt = System.Convert.ToDateTime(dr["mindue"]);
					duemindate = dt.Month + "-" + dt.Day + "-" + dt.Year;
				}
				catch(Exception ex)
				{
					duemindate  = "01-01-2000";
				}
				try
				{
					DateTime dt = System.Convert.ToDateTime(dr["maxdue"]);
					duemaxdate = dt.Month + "-" + dt.Day + "-" + dt.Year;
				}
				catch(Exception ex)
				{
					duemaxdate  = "01-01-2010";
				}				
				
     				
				dr.Close();


				
				// Each call passes the field name, true, the picker's format and the starting
				// date, for example DateInput('startdate_begin', true, 'MM-DD-YYYY','2-29-2008').
				litStartDate_begin.Text = "DateInput('startdate_begin', true, 'MM-DD-YYYY','" + startminDate + "')";
				litStartDate_end.Text = "DateInput('startdate_end', true, 'MM-DD-YYYY','" + startmaxDate + "')";
				litDueDate_begin.Text = "DateInput('duedate_begin', true, 'MM-DD-YYYY','" + duemindate + "')";
				litDueDate_end.Text = "DateInput('duedate_end', true, 'MM-DD-YYYY','" + duemaxdate + "')";        				
				
				
				// Client
			
				strSQL="select clientid,clientname from pm_client order by ClientName";
       			       				
				dr = ds.FillDataReader(strSQL);
						
				// The open reader is bound directly: ids become item values and names become the
				// text, and the reader is closed only after DataBind.
				lstClient.DataSource = dr;
				lstClient.DataTextField="clientname";
				lstClient.DataValueField="clientid";
				lstClient.DataBind();
					
				dr.Close();
				
				
				// Inserts "All" with the same text and value at the top; cmdGo_Click tests
				// SelectedItem.Text for this word.
				lstClient.Items.Insert(0,"All");
				
				strSQL="SELECT RequestType FROM  workflow_RequestType ORDER BY RequestType";

				dr = ds.FillDataReader(strSQL);

				lstType.DataSource = dr;
				lstType.DataValueField="RequestType";
				lstType.DataTextField="RequestType";
				lstType.DataBind();

				dr.Close();
				
				lstType.Items.Insert(0,"All");

				
				
				// Owners come only from existing projects, with Administrator left out and no
				// ORDER BY, so the order is whatever MySQL returns.
				strSQL="select distinct owner from pm_project where owner <> 'Administrator'";

				dr = ds.FillDataReader(strSQL);

				lstRequestor.DataSource = dr;
				lstRequestor.DataValueField="owner";
				lstRequestor.DataTextField="owner";
				lstRequestor.DataBind();

				dr.Close();
				
				lstRequestor.Items.Insert(0,"All");				
			
				// The unassigned view is chosen by either value; the checkbox redirect sets both.
				// Filtering on workflow_request.assignedTo = '' keeps only projects that have at
				// least one such request. Status is the plain average of those requests, or the
				// project's own status when the average is NULL.
				if ( Request["Projectname"] == "Unassigned" || Request["fn"] == "pending")
				{
					strSQL = "SELECT pm_client.ClientID,pm_project.projectid,pm_client.ClientName,projecttype, ifnull(pm_project.Category,'') as Category,  ifnull(pm_project.projectname,'')  as projectname, ifnull(convert(AVG(workflow_request.Status),signed),pm_project.status) As Status,   if(pm_project.StartDate='0000-00-00 00:00:00','2008-01-01',pm_project.StartDate) as StartDate,   if(pm_project.DueDate='0000-00-00 00:00:00','2008-01-01',pm_project.DueDate) as DueDate,    ifnull(pm_project.Owner,'') as owner, ifnull(pm_project.Comments,'') as comments     FROM pm_client RIGHT JOIN pm_project ON pm_client.ClientID = pm_project.ClientID   LEFT JOIN workflow_request on pm_project.projectid = workflow_request.projectid    WHERE workflow_request.assignedTo=''  GROUP BY pm_client.ClientID,pm_project.projectid,pm_client.ClientName, pm_project.Category,  pm_project.projectname, pm_project.StartDate,pm_project.DueDate,   pm_project.Owner,  pm_project.Comments    ORDER BY pm_client.ClientName,pm_project.Category, pm_project.projectname, pm_project.ProjectID  ";
					// Keeps the checkbox in step with the view shown, since this branch can also
					// be reached from a link that carries fn=pending.
					chkUnassigned.Checked=true;
				}
				
				else
				{
				

				// The derived table c is the union of client ids from both tables, so clients with
				// no projects appear with empty project fields and projects without a client row
				// appear with NULL client fields. The <=> operator matches NULL ClientIDs too.
				// Request statuses of 'Complete' count as 100, so requests at 50 and 'Complete'
				// average 75 and show "75%".
				strSQL = "SELECT pm_client.ClientID,projecttype,pm_project.projectid,pm_client.ClientName, ifnull(pm_project.Category,'') as Category,  ifnull(pm_project.projectname,'')  as projectname, ifnull(convert(AVG(IF(workflow_request.Status='Complete',100,workflow_request.Status) ),signed),pm_project.status) As Status,   if(pm_project.StartDate='0000-00-00 00:00:00','2008-01-01',pm_project.StartDate) as StartDate,   if(pm_project.DueDate='0000-00-00 00:00:00','2008-01-01',pm_project.DueDate) as DueDate,    ifnull(pm_project.Owner,'') as owner, ifnull(pm_project.Comments,'') as comments     FROM (SELECT ClientID FROM pm_client UNION SELECT ClientID FROM pm_project) AS c LEFT JOIN pm_client ON pm_client.ClientID = c.ClientID LEFT JOIN pm_project ON pm_project.ClientID <=> c.ClientID   LEFT JOIN workflow_request on pm_project.projectid = workflow_request.projectid   GROUP BY pm_client.ClientID,pm_project.projectid,pm_client.ClientName, pm_project.Category,  pm_project.projectname, pm_project.StartDate,pm_project.DueDate,   pm_project.Owner,  pm_project.Comments    ORDER BY pm_client.ClientName,pm_project.Category, pm_project.projectname, pm_project.ProjectID  ";
				}
				
        				
				dr = ds.FillDataReader(strSQL);
			
				// Starting the last-seen values at "nothing" makes the first row open a client
				// header; later headers depend on the ORDER BY keeping each client's rows
				// together.
				string currClient="";
				string lastClient="nothing";
				string currCategory="";
				string lastCategory="nothing";
				string output="";
				// A single double-quote character that wraps JavaScript string arguments inside
				// the single-quoted onclick attributes.
				String str = @""""; 
				string quot = "'";		
				int iRowcount = 0;
				
				// Toggled before each row is written, so the first project row gets #F6F6F6 and
				// later rows alternate with white.
				string rowColor="white";	
				litForms.Text = "";			
				
				while(dr.Read())
				{
				

					// A NULL client name reads as "" through DBNull's ToString, so orphaned
					// projects get a header with a blank name.
					currClient = dr["clientname"].ToString();
					if ( currClient != lastClient )
					{       
						// A header without a clientid (orphaned projects) gets empty action cells.
						// Power Users get the edit dialog and confirmDeleteClient, which posts
						// back as fn=deleteClient. Others get handlers that only call
						// accessDenied.
						if (dr["clientid"].ToString() == "")
                            output = "<tr bgcolor='#d7dfe1' height=25><td colspan='8' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon>&nbsp;&nbsp;<b>" + HttpUtility.HtmlEncode(dr["clientname"].ToString()) + "</b></td><td valign=center align='center' style='BORDER-BOTTOM:1px outset' valign='top'>&nbsp;</td><td valign=center align='center' style='BORDER-BOTTOM:1px outset'>&nbsp;</td></tr>";
     					else if (usertype == "Power User")
							output = "<tr bgcolor='#d7dfe1' height=25><td colspan='8' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon>&nbsp;&nbsp;<b>" + HttpUtility.HtmlEncode(dr["clientname"].ToString()) + "</b></td><td valign=center align='center' style='BORDER-BOTTOM:1px outset' valign='top'><a href='' onclick='top.parent.fr_main.OpenDialogWin(" + str + "PMEditClient" + str + ",450,350," + str + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(strUserID)) + str + "," + str + dr["clientid"].ToString() + str + ");return false'><IMG border='0' alt='' src='graphics/edit_wrench4.gif'></a></td><td valign=center align='center' style='BORDER-BOTTOM:1px outset'><a href='' onclick='confirmDeleteClient(" + dr["clientid"].ToString() + ");return false'><img border='0' src='graphics/reddelete2.gif'></a></td></tr>";
						else if (usertype == "User")
                            output = "<tr bgcolor='#d7dfe1' height=25><td colspan='8' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon>&nbsp;&nbsp;<b>" + HttpUtility.HtmlEncode(dr["clientname"].ToString()) + "</b></td><td valign=center align='center' style='BORDER-BOTTOM:1px outset' valign='top'><a href='' onclick='accessDenied();return false;'><IMG border='0' alt='' src='graphics/edit_wrench4.gif'></a></td><td valign=center align='center' style='BORDER-BOTTOM:1px outset'><a href='' onclick='accessDenied();return false;'><img border='0' src='graphics/reddelete2.gif'></a></td></tr>";
						else
                            output = "<tr bgcolor='#d7dfe1' height=25><td colspan='8' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon>&nbsp;&nbsp;<b>" + HttpUtility.HtmlEncode(dr["clientname"].ToString()) + "</b></td><td valign=center align='center' style='BORDER-BOTTOM:1px outset' valign='top'><a href='' onclick='accessDenied();return false;'><IMG border='0' alt='' src='graphics/edit_wrench4.gif'></a></td><td valign=center align='center' style='BORDER-BOTTOM:1px outset'><a href='' onclick='accessDenied();return false;'><img border='0' src='graphics/reddelete2.gif'></a></td></tr>";

						lastClient 	= currClient;
						currClient = dr["clientname"].ToString();
						litForms.Text = litForms.Text  + output ;
					}
					// Category headers are written only for non-empty categories, and only when
					// the category differs from the last one written.
					if (dr["category"].ToString() != "" )
					{
						currCategory = dr["category"].ToString(); 

						if ( currCategory != lastCategory )
						{      
                            output = "<tr bgcolor='#e4e4e4'><td colspan='2' style='BORDER-BOTTOM:1px outset'>&nbsp;&nbsp;<b><font color=#3e3e3e>Category:&nbsp;" + HttpUtility.HtmlEncode(dr["Category"].ToString()) + "</b></td><td colspan=8  align='center' style='BORDER-BOTTOM:1px outset'>&nbsp;</td></tr>";	 
							lastCategory = currCategory; 
							currCategory = dr["category"].ToString(); 
							litForms.Text = litForms.Text  + output ;
						}	
					
					}
					
					
					
					
					// Counts every row read, including the placeholder rows for clients without
					// projects, so the empty message below appears only when the query returns
					// nothing.
					iRowcount++;
					if (rowColor == "white") rowColor = "#F6F6F6";
					else if (rowColor == "#F6F6F6") rowColor = "white";
					
					// An empty project name marks a client that has no projects (the query turns
					// the NULL into ''), and that row shows a placeholder.
					if ( dr["projectname"].ToString() == "")
						output = "<tr bgColor='" + rowColor + "'>\t<td width=1%><img align='middle' src='graphics/tabs.gif'></td>\t<td colspan=8  width=99% >No Projects have been added for this Project Group</td>\t<td align='center' valign='top' ></td></tr>";
					else{  
						// Project row: an edit-dialog link, then a link to modPMTasks.aspx
						// carrying fn, userid and URL-encoded names with apostrophes removed, the
						// type, start and due dates in current-culture short date format, the
						// owner and two status cells. The zero dates were already replaced by
						// 2008-01-01 in SQL, so the date conversion gets a real date.
						output = "<tr bgColor='" + rowColor + "'>\t<td width=1%><a href='' onclick='top.parent.fr_main.OpenDialogWin(" + str + "PMEditProject" + str + ",750,680," + str + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(strUserID)) + str + "," + str + dr["projectid"] + str + ");return false'><img border=0 align='middle' src='graphics/tabs.gif'></a></td>\t<td ><a title='' href='modPMTasks.aspx?fn=" + Server.UrlEncode(Request["fn"]) + "&userid=" + Server.UrlEncode(Request["userid"]) + "&ClientName=" + Server.UrlEncode(dr["clientname"].ToString().Replace("'","")) + "&amp;ProjectName=" + Server.UrlEncode(dr["projectname"].ToString().Replace("'","")) + "&ProjectID=" + dr["projectid"]  + "'   style='COLOR:blue;TEXT-DECORATION:underline'>" + HttpUtility.HtmlEncode(dr["projectname"].ToString()) + "</a></td>\t<td align=center>" + dr["projecttype"] + "</td>\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + string.Format("{0:d}",System.Convert.ToDateTime(dr["startdate"])) + "</td>\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + string.Format("{0:d}",System.Convert.ToDateTime(dr["duedate"])) + "</td>\t<td  align='center' style='BORDER-BOTTOM:0px outset'>" + HttpUtility.HtmlEncode(dr["owner"].ToString()) + "</td>\t<td align='center'>" + GetStatusPercent(dr["status"].ToString()) + "</td>\t<td align='center'>" + GetStatus(dr["status"].ToString()) + "</td>" ;  
                        output += "\t<td align='center' valign='middle'><a href='' onclick='top.parent.fr_main.OpenDialogWin(" + str + "PMEditProject" + str + ",750,680," + str + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(strUserID)) + str + "," + str + dr["projectid"] + str + ");return false'><IMG alt='' src='graphics/edit_wrench4.gif' border='0'></a></td>";
						
						// The delete link calls confirmDeleteProject, which leads to the
						// fn=deleteProject branch above; Page_Load only performs that delete for
						// Power Users.
						if (this.ViewState["usertype"].ToString() == "Power User")
                            output = output + "\t<td align='center'><a href='' onclick='confirmDeleteProject(" + dr["projectid"].ToString() + ");return false'><img border=0  src='graphics/reddelete2.gif'></a></td>";
						else if (this.ViewState["usertype"].ToString() == "User")
                            output += "\t<td align='center'><a href='' onclick='accessDenied();return false;'><img border=0  src='graphics/reddelete2.gif'></a></td>";
						else
                            output += "\t<td align='center'><a href='' onclick='accessDenied();return false;'><img border=0  src='graphics/reddelete2.gif'></a></td>";
					}			
					output += "</tr>";
					litForms.Text = litForms.Text  + output ;
				}	
				dr.Close();
				
				
				// Replaces the whole table with a message when no rows came back.
				if (iRowcount == 0)
					litForms.Text = "<table cellpadding=4 width=100%><tr><td><font style='font-family:verdana;font-size:11px;color:black'>No records have been added yet.</font></td></tr></table>";
     				

			}
			else
			{
				
				// Puts the posted picker values back into the scripts. JavaScriptStringEncode lets
				// them sit inside the single-quoted script argument.
				litStartDate_begin.Text = "DateInput('startdate_begin', true, 'MM-DD-YYYY','" + HttpUtility.JavaScriptStringEncode(Request["startdate_begin"]) + "')";
				litStartDate_end.Text = "DateInput('startdate_end', true, 'MM-DD-YYYY','" + HttpUtility.JavaScriptStringEncode(Request["startdate_end"]) + "')";
				litDueDate_begin.Text = "DateInput('duedate_begin', true, 'MM-DD-YYYY','" + HttpUtility.JavaScriptStringEncode(Request["duedate_begin"]) + "')";
				litDueDate_end.Text = "DateInput('duedate_end', true, 'MM-DD-YYYY','" + HttpUtility.JavaScriptStringEncode(Request["duedate_end"]) + "')";
			}
     		
		
		}
		
		/// <summary>
		/// Shows the check icon only for exactly "100" or "Complete". Every other value, such as
		/// "99", "" or "Open", shows the attention icon.
		/// </summary>
		public string GetStatus(String s)
		{
			if ( s == "100" || s == "Complete")
				return "<IMG alt='' src='graphics/checked.gif' border='0'>";
			else
				return "<IMG alt='' src='graphics/attn.gif' border='0'>";
		
		}
		
		

		/// <summary>
		/// An empty status shows as "0%", and the words Open, Complete and Pending pass through
		/// unchanged. Anything else gets a percent sign, so "75" becomes "75%".
		/// </summary>
		public string GetStatusPercent(string projavgstatus)
		{
			if (projavgstatus == "")
				return "0%";
			else if ((projavgstatus == "Open") || (projavgstatus == "Complete") || (projavgstatus == "Pending"))
				return projavgstatus;
			else
				return projavgstatus + "%";
		}


	
        
		/// <summary>
		/// The handlers, Page_Load included, are attached in InitializeComponent, which runs before
		/// base.OnInit.
		/// </summary>
		override protected void OnInit( EventArgs e )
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
            this.cmdGo.Click += new System.EventHandler(this.cmdGo_Click);
            this.chkUnassigned.CheckedChanged += new System.EventHandler(this.chkUnassigned_CheckedChanged);
            this.Load += new System.EventHandler(this.Page_Load);
 
		}

		/// <summary>
		/// Checking the box reloads the page with fn=pending and ProjectName=Unassigned, which
		/// Page_Load turns into the unassigned query; unchecking reloads with only userid.
		/// Response.Redirect ends the current response, so nothing later in the postback renders.
		/// </summary>
		private void chkUnassigned_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkUnassigned.Checked)
				Response.Redirect("modPMClients.aspx?fn=pending&userid=" + Request["userid"] + "&ClientName=Unassigned&ProjectName=Unassigned&ProjectID=null");
			else
				Response.Redirect("modPMClients.aspx?userid=" + Request["userid"]);
		}

		/// <summary>
		/// Rebuilds the listing from the filters. The WHERE part filters rows before grouping, and
		/// the HAVING part tests the averaged status after grouping.
		/// </summary>
		private void cmdGo_Click(object sender, System.EventArgs e)
		{
			MySqlDataReader dr;
			clsDatabaseStuff ds = new clsDatabaseStuff();
			string strSQL="";
			string strSQLWorkflowPart = "";
			chkUnassigned.Checked = false;
			// The posted strings are parsed in the server culture: a missing value gives
			// DateTime.MinValue and an unparseable one throws FormatException. They are rewritten
			// without padding for MySQL, so "3-5-2009" becomes "2009-3-5".
			DateTime dtt=  System.Convert.ToDateTime(Request["startdate_begin"]);
			string strStartDate = dtt.Year + "-" + dtt.Month + "-" + dtt.Day ;

     		dtt = System.Convert.ToDateTime(Request["startdate_end"]);
			string strStartDateEnd = dtt.Year + "-" + dtt.Month + "-" + dtt.Day ;
			
		
			// BETWEEN includes both ends. Because this tests pm_project columns, clients with no
			// projects have NULL dates and drop out of filtered results.
			strSQLWorkflowPart = " WHERE pm_project.StartDate Between '" + strStartDate + "' and '" + strStartDateEnd + "'  ";
		
			dtt = System.Convert.ToDateTime(Request["duedate_begin"]);
			string strDueDate = dtt.Year + "-" + dtt.Month + "-" + dtt.Day ;
		
			dtt = System.Convert.ToDateTime(Request["duedate_end"]);
			string strDueDateEnd = dtt.Year + "-" + dtt.Month + "-" + dtt.Day ;
				
			strSQLWorkflowPart = strSQLWorkflowPart + " AND pm_project.DueDate Between '" + strDueDate + "' and '" + strDueDateEnd + "'  ";
     		
			
			// "All" adds LIKE '%', which still requires a non-NULL owner; any other choice must
			// match exactly after escaping.
			if ( lstRequestor.SelectedItem.Text == "All" )
				strSQLWorkflowPart = strSQLWorkflowPart + " AND pm_project.Owner LIKE  '%'" ;
			else
				strSQLWorkflowPart = strSQLWorkflowPart + " AND pm_project.Owner = '" + MySqlHelper.EscapeString(lstRequestor.SelectedItem.Text) + "'" ;
			

			if ( lstType.SelectedItem.Text == "All" )
				strSQLWorkflowPart = strSQLWorkflowPart + " AND pm_project.projecttype LIKE '%' " ;
			else
				strSQLWorkflowPart = strSQLWorkflowPart + " AND pm_project.projecttype = '" + MySqlHelper.EscapeString(lstType.SelectedItem.Text) + "' " ;
			
			
			
			
			// The HAVING tests use the aliases status (the averaged request status) and status1
			// (the project's own status), which exist only in this query. A status choice not
			// named below adds no HAVING clause.
			string strSQLWorkflowPart2 = "";
			if ( lstStatus.SelectedItem.Text  == "All Open" )
			{
				strSQLWorkflowPart2 = strSQLWorkflowPart2 + " HAVING (status <> 100 and  status1 <> '100'  and  status1 <> 'Complete')";
			}
			else if ( lstStatus.SelectedItem.Text  == "All Completed" )
			{
				strSQLWorkflowPart2 = strSQLWorkflowPart2 + " HAVING (status = 100 or  status1 = '100'  or  status1 = 'Complete')";
			}
			else if (lstStatus.SelectedItem.Text  == "Nearing Due" )
			{
				// DATEDIFF(now, due) is negative for future due dates, so this keeps projects due
				// 1 to 27 days ahead; a project due in 10 days gives -10 and is kept.
				strSQLWorkflowPart = strSQLWorkflowPart + " AND DateDiff(now(),pm_project.duedate) > -28 and    DateDiff(now(),pm_project.duedate) < 0 ";   
				strSQLWorkflowPart2 = strSQLWorkflowPart2 + " HAVING ( pm_project.status <> 'Complete' and pm_project.status <> '100' and status1 <> 100)  ";
				
			}
			else if (lstStatus.SelectedItem.Text == "Past Due")
			{
				// A positive DATEDIFF means the due date is before today.
				strSQLWorkflowPart = strSQLWorkflowPart + " AND DateDiff(now(),pm_project.duedate) > -28 and    DateDiff(now(),pm_project.duedate) > 0";
				strSQLWorkflowPart2 = strSQLWorkflowPart2 + " HAVING (status <> 100 and  status1 <> '100'  and  status1 <> 'Complete')  ";
			}
			
			
			
			
			// For "All", the IS NULL test keeps projects whose client row is missing, which LIKE
			// '%' alone would drop.
			if (lstClient.SelectedItem.Text == "All")
				strSQLWorkflowPart = strSQLWorkflowPart + " AND  (ClientName like '%' OR Clientname is null) " ;
			else
				strSQLWorkflowPart = strSQLWorkflowPart + " AND ClientName = '" + MySqlHelper.EscapeString(lstClient.SelectedItem.Text) + "'" ;
			
			
			// Same shape as the default first-load query, plus status1, and pm_project.status in
			// GROUP BY so that alias can be tested in HAVING. The WHERE part is placed after the
			// joins and the HAVING part after GROUP BY.
			strSQL = "SELECT pm_client.ClientID,projecttype,pm_project.projectid,pm_client.ClientName, ifnull(pm_project.Category,'') as Category,  ifnull(pm_project.projectname,'')  as projectname, ifnull(convert(AVG(IF(workflow_request.Status='Complete',100,workflow_request.Status) ),signed),pm_project.status) As Status,pm_project.status as status1,  if(pm_project.StartDate='0000-00-00 00:00:00','2008-01-01',pm_project.StartDate) as StartDate,   if(pm_project.DueDate='0000-00-00 00:00:00','2008-01-01',pm_project.DueDate) as DueDate,    ifnull(pm_project.Owner,'') as owner, ifnull(pm_project.Comments,'') as comments     FROM (SELECT ClientID FROM pm_client UNION SELECT ClientID FROM pm_project) AS c LEFT JOIN pm_client ON pm_client.ClientID = c.ClientID LEFT JOIN pm_project ON pm_project.ClientID <=> c.ClientID   LEFT JOIN workflow_request on pm_project.projectid = workflow_request.projectid   " + strSQLWorkflowPart  + " GROUP BY pm_client.ClientID,pm_project.projectid,pm_client.ClientName, pm_project.Category,  pm_project.projectname, pm_project.StartDate,pm_project.DueDate, pm_project.status,  pm_project.Owner,  pm_project.Comments    " + strSQLWorkflowPart2 + " ORDER BY pm_client.ClientName,pm_project.Category, pm_project.projectname, pm_project.ProjectID  ";
			dr = ds.FillDataReader(strSQL);
			string currClient="";
			string lastClient="nothing";
			string currCategory="";
			string lastCategory="nothing";
			string output="";
			String str = @""""; 
			string quot = "'";		
			int iRowcount = 0;
			
				
			
			// The flip below turns this into #F6F6F6 before the loop, so the first project row
			// here is white.
			string rowColor="#E7E7E7";	
			litForms.Text = "";	
			if (rowColor == "#E7E7E7") rowColor = "#F6F6F6";
			else if (rowColor == "#F6F6F6") rowColor = "#E7E7E7";
			// Request lookups ignore key case, so this gets the same value Page_Load read as
			// UserID.
			string strUserID = Request["userid"];

			// Renders rows with the same header, category and project logic as Page_Load, taking
			// the user level from ViewState.
			while(dr.Read())
			{
				

				currClient = dr["clientname"].ToString();
				if ( currClient != lastClient )
				{       
					if (dr["clientid"].ToString() == "")
						output = "<tr bgcolor='#d7dfe1' height=25><td colspan='8' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon>&nbsp;&nbsp;<b>" + HttpUtility.HtmlEncode(dr["clientname"].ToString()) + "</b></td><td valign=center align='center' style='BORDER-BOTTOM:1px outset' valign='top'>&nbsp;</td><td valign=center align='center' style='BORDER-BOTTOM:1px outset'>&nbsp;</td></tr>";
					else if (this.ViewState["usertype"].ToString() == "Power User")
						output = "<tr bgcolor='#d7dfe1' height=25><td colspan='8' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon>&nbsp;&nbsp;<b>" + HttpUtility.HtmlEncode(dr["clientname"].ToString()) + "</b></td><td valign=center align='center' style='BORDER-BOTTOM:1px outset' valign='top'><a href='' onclick='top.parent.fr_main.OpenDialogWin(" + str + "PMEditClient" + str + ",450,350," + str + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(strUserID)) + str + "," + str + dr["clientid"].ToString() + str + ");return false'><IMG border='0' alt='' src='graphics/edit_wrench4.gif'></a></td><td valign=center align='center' style='BORDER-BOTTOM:1px outset'><a href='' onclick='confirmDeleteClient(" + dr["clientid"].ToString() + ");return false'><img border='0' src='graphics/reddelete2.gif'></a></td></tr>";
					else if (this.ViewState["usertype"].ToString() == "User")
						output = "<tr bgcolor='#d7dfe1' height=25><td colspan='8' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon>&nbsp;&nbsp;<b>" + HttpUtility.HtmlEncode(dr["clientname"].ToString()) + "</b></td><td valign=center align='center' style='BORDER-BOTTOM:1px outset' valign='top'><a href='' onclick='accessDenied();return false;'><IMG border='0' alt='' src='graphics/edit_wrench4.gif'></a></td><td valign=center align='center' style='BORDER-BOTTOM:1px outset'><a href='' onclick='accessDenied();return false;'><img border='0' src='graphics/reddelete2.gif'></a></td></tr>";
					else
						output = "<tr bgcolor='#d7dfe1' height=25><td colspan='8' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon>&nbsp;&nbsp;<b>" + HttpUtility.HtmlEncode(dr["clientname"].ToString()) + "</b></td><td valign=center align='center' style='BORDER-BOTTOM:1px outset' valign='top'><a href='' onclick='accessDenied();return false;'><IMG border='0' alt='' src='graphics/edit_wrench4.gif'></a></td><td valign=center align='center' style='BORDER-BOTTOM:1px outset'><a href='' onclick='accessDenied();return false;'><img border='0' src='graphics/reddelete2.gif'></a></td></tr>";

					lastClient 	= currClient;
					currClient = dr["clientname"].ToString();
					litForms.Text = litForms.Text  + output ;
				}
				if (dr["category"].ToString() != "" )
				{
					currCategory = dr["category"].ToString(); 

					if ( currCategory != lastCategory )
					{      
						
						output = "<tr bgcolor='#e4e4e4'><td colspan='2' style='BORDER-BOTTOM:1px outset'>&nbsp;&nbsp;<b><font color=#3e3e3e>Category:&nbsp;" + HttpUtility.HtmlEncode(dr["Category"].ToString()) + "</b></td><td colspan=8  align='center' style='BORDER-BOTTOM:1px outset'>&nbsp;</td></tr>";	 
						lastCategory = currCategory; 
						currCategory = dr["category"].ToString(); 
						litForms.Text = litForms.Text  + output ;
					}	
					
				}
				
				
				
				
				iRowcount++;
				if (rowColor == "white") rowColor = "#F6F6F6";
				else if (rowColor == "#F6F6F6") rowColor = "white";
				
				if ( dr["projectname"].ToString() == "")
					output = "<tr bgColor='" + rowColor + "'>\t<td width=1%><img align='middle' src='graphics/tabs.gif'></td>\t<td colspan=8  width=99% >No Projects have been added for this Project Group</td>\t<td align='center' valign='top' ></td></tr>";
				else{  
					output = "<tr bgColor='" + rowColor + "'>\t<td width=1%><a href='' onclick='top.parent.fr_main.OpenDialogWin(" + str + "PMEditProject" + str + ",750,680," + str + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(strUserID)) + str + "," + str + dr["projectid"] + str + ");return false'><img border=0 align='middle' src='graphics/tabs.gif'></a></td>\t<td ><a title='' href='modPMTasks.aspx?fn=" + Server.UrlEncode(Request["fn"]) + "&userid=" + Server.UrlEncode(Request["userid"]) + "&ClientName=" + Server.UrlEncode(dr["clientname"].ToString().Replace("'","")) + "&amp;ProjectName=" + Server.UrlEncode(dr["projectname"].ToString().Replace("'","")) + "&ProjectID=" + dr["projectid"]  + "'   style='COLOR:blue;TEXT-DECORATION:underline'>" + HttpUtility.HtmlEncode(dr["projectname"].ToString()) + "</a></td>\t<td align=center>" + dr["projecttype"] + "</td>\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + string.Format("{0:d}",System.Convert.ToDateTime(dr["startdate"])) + "</td>\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + string.Format("{0:d}",System.Convert.ToDateTime(dr["duedate"])) + "</td>\t<td  align='center' style='BORDER-BOTTOM:0px outset'>" + HttpUtility.HtmlEncode(dr["owner"].ToString()) + "</td>\t<td align='center'>" + GetStatusPercent(dr["status"].ToString()) + "</td>\t<td align='center'>" + GetStatus(dr["status"].ToString()) + "</td>" ;  
                    output += "\t<td align='center' valign='middle'><a href='' onclick='top.parent.fr_main.OpenDialogWin(" + str + "PMEditProject" + str + ",750,680," + str + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(strUserID)) + str + "," + str + dr["projectid"] + str + ");return false'><IMG alt='' src='graphics/edit_wrench4.gif' border='0'></a></td>";
					
					if (this.ViewState["usertype"].ToString() == "Power User")
                        output = output + "\t<td align='center'><a href='' onclick='confirmDeleteProject(" + dr["projectid"].ToString() + ");return false'><img border=0  src='graphics/reddelete2.gif'></a></td>";
					else if (this.ViewState["usertype"].ToString() == "User")
                        output += "\t<td align='center'><a href='' onclick='accessDenied();return false;'><img border=0  src='graphics/reddelete2.gif'></a></td>";
					else
                        output += "\t<td align='center'><a href='' onclick='accessDenied();return false;'><img border=0  src='graphics/reddelete2.gif'></a></td>";
				}			
				output += "</tr>";
				litForms.Text = litForms.Text  + output ;

			}	
			dr.Close();
		
		
			// Any filter combination that matches no rows replaces the table with this message.
			if (iRowcount == 0)
				litForms.Text = "<table cellpadding=4 width=100%><tr><td><font style='font-family:verdana;font-size:11px;color:black'>No results found.</font></td></tr></table>";
			
		}
	}
}
