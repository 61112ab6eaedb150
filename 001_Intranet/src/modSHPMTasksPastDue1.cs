/*
 * Builds an intranet report of open workflow requests whose due date is already past, grouped by
 * client and then by project. On the first request Page_Load fills the client drop-down from
 * pm_client, with an "All" entry on top, and renders all matching tasks. Changing the selection
 * posts back to lstClient_SelectedIndexChanged, which re-queries, narrowed to one client unless
 * "All" is chosen. Each path writes a loading banner to the response first, concatenates header
 * and task rows into litKPI, then writes a script that hides the banner.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Intranet
{
	/// <summary>
	/// Summary description for modSHPMTasksPastDue1.
	/// </summary>
	public class modSHPMTasksPastDue1 : System.Web.UI.Page
	{
		/// <summary>
		/// Holds "All" at index 0 and one item per client, with clientid as the value and
		/// clientname as the text.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList lstClient;
		/// <summary>
		/// Receives the concatenated tr fragments; each run empties it first.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litKPI;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
	
	#region	Form Designer generated code
		/// <summary>
		/// Handlers are attached in InitializeComponent before base.OnInit, so Load and
		/// SelectedIndexChanged reach this class.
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
			this.lstClient.SelectedIndexChanged += new System.EventHandler(this.lstClient_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Only the first request builds the list and report; postbacks leave that to the selection
		/// handler.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				// The banner's id "loading" is what the closing script uses to hide it.
				Response.Write("<table style='position:absolute' id=loading border=0 align=center height=100% width=100%>"
					+ "<tr><td align=center><font face=verdana size=3 color=green>Metrics Loading...<br><img src='graphics/pleasewait2.gif' width='82' height='10' border='0' alt=''></font></td></tr></table>");
				Response.Flush();
			// The loop runs 101 times, writing 202 empty positioned divs and flushing after each
			// pair.
			for (int j = 0; j <= 100; j++)
				{
					Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
					Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
					Response.Flush();
				}

			#region variable declaration
			
			string strsql;
			MySql.Data.MySqlClient.MySqlDataReader myDataReader;
			MySql.Data.MySqlClient.MySqlDataReader myDataRead;
			#endregion
			
			// filldropdown menu for Clients
				
				clsDatabaseStuff myDatabaseStuff = new clsDatabaseStuff();
				strsql = "select clientid,clientname from pm_client order by ClientName";

				// Bound to the list, then closed before the task reader is opened.
				myDataRead = myDatabaseStuff.FillDataReader(strsql);
				lstClient.DataSource = myDataRead;
				lstClient.DataTextField = "clientname";
				lstClient.DataValueField = "clientid";
				lstClient.DataBind();
				myDataRead.Close();
				// Insert a default option.
				lstClient.Items.Insert(0, "All");
						
		
			// executing sql
				strsql = "SELECT pm_client.ClientName, pm_project.ProjectName, workflow_request.Subject as taskdesc, workflow_request.RequestDate as startdate, workflow_request.DeploymentDate as duedate, workflow_request.AssignedTo as Owner, workflow_request.Status FROM workflow_request INNER JOIN pm_project ON workflow_request.ProjectID = pm_project.ProjectID LEFT OUTER JOIN pm_client ON pm_project.ClientID = pm_client.ClientID WHERE     (workflow_request.Status <> '100' and workflow_request.Status <> 'Complete') and DateDiff(now(),workflow_request.deploymentdate) > -28 and DateDiff(now(),workflow_request.deploymentdate) > 0  order by clientname,ProjectName";
				// DATEDIFF(now, due date) above 0 means the due date is before today; a task due
				// 40 days ago gives 40 and is kept, one due today gives 0 and is dropped. Any
				// value above 0 is also above -28, so the second test alone settles which dated
				// rows qualify. A null due date fails the tests, keeping DBNull from
				// Convert.ToDateTime. Rows ordered by client and project feed the header grouping.
				myDataReader = myDatabaseStuff.FillDataReader(strsql);

			// Building the datatable hard coded.
			// Start
			
			string strClientHolder = "";
			// Sentinel that makes the first row's client differ and emit a header.
			string strClientHolder2 = "nothing";
			string strProjectHolder = "";
			string strProjectHolder2 = "nothing";
			string strKPI = "";
			// Counts task rows; this path adds no message when it stays 0, leaving litKPI empty.
			int intRowControl = 0;
			// Starting value makes the first task row #F6F6F6, then the colours alternate.
			string color = "#f4f4f4";

			litKPI.Text = "";

				// Headers are written only when a value changes from the previous row, which
				// relies on the query's sort; a null client reads as "" and gets a blank-named
				// header.
				while (myDataReader.Read())
					{
						strClientHolder = myDataReader["clientname"].ToString();
						if (strClientHolder != strClientHolder2)
							{
								strKPI = "<tr bgcolor='#d7dfe1' height=25><td colspan='6' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon><b>" + HttpUtility.HtmlEncode(myDataReader["clientname"].ToString()) + "</b></td></tr>";
								strClientHolder2 = strClientHolder;
								strClientHolder = myDataReader["clientname"].ToString();
								// Forces a fresh project header under each new client, even for a
								// project name seen just before under another client.
								strProjectHolder2 = "nothing";
								litKPI.Text = litKPI.Text + strKPI;
							}
						// Rows with an empty project name get no header and join the preceding
						// group.
						if (myDataReader["projectname"].ToString() != "")
							{
								strProjectHolder = myDataReader["projectname"].ToString();
								if (strProjectHolder != strProjectHolder2)
									{
										// Besides the project name, this row carries the Due Date,
										// Status and Owner captions for the tasks beneath it.
										strKPI = "<tr bgcolor='#e4e4e4'><td width=50% colspan='1' style='BORDER-BOTTOM:1px outset'><b><font color=#3e3e3e>Project:&nbsp;" + HttpUtility.HtmlEncode(myDataReader["projectname"].ToString()) + "</b></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Due Date</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Status</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Owner</b></font></td></tr>";
										strProjectHolder2 = strProjectHolder;
										strProjectHolder = myDataReader["projectname"].ToString();
										litKPI.Text = litKPI.Text + strKPI;
									}
							}
							
						intRowControl = intRowControl + 1;
						// Alternation is not reset at headers, so colours continue across groups.
						if (color == "#f4f4f4")	color = "#F6F6F6";
						else if (color == "#F6F6F6") color = "#f4f4f4";
						// The past due date is shown in red, formatted with the current culture's
						// short date pattern.
						strKPI = "<tr bgColor='" + color + "'>" 
							+ "	<td style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(myDataReader["taskdesc"].ToString()) + "</td>"
							+ "	<td  align='middle' style='BORDER-BOTTOM:1px solid #e4e4e4'><font color=red>" + string.Format("{0:d}",Convert.ToDateTime(myDataReader["duedate"])) + "</td>";
							// Statuses other than the four named ones are printed as percentages,
							// so "75" becomes "75%".
							if (myDataReader["status"].ToString() == "Assigned" || myDataReader["status"].ToString() == "Complete" || myDataReader["status"].ToString() == "Pending" || myDataReader["status"].ToString() == "Open")
							strKPI = strKPI	+ "	<td  align='middle' style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(myDataReader["status"].ToString()) + "</td>";
							else
							strKPI = strKPI	+ "	<td  align='middle' style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(myDataReader["status"].ToString()) + "%</td>" 
							;
							// &nbsp; keeps the owner cell visible when the owner is empty.
							strKPI = strKPI	+ "	<td  align='center' style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(myDataReader["owner"].ToString()) + "&nbsp;</td>"
							;
						litKPI.Text = litKPI.Text + strKPI;
				
					}
				myDataReader.Close();
			//End

				Response.Write("<script>loading.style.display='none'</script>");
		
			}
		}

		/// <summary>
		/// Rebuilds the report for the current selection on postback without touching the list
		/// items, and adds a message row when no task matches.
		/// </summary>
		private void lstClient_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Same banner and padding sequence as Page_Load.
			Response.Write("<table style='position:absolute' id=loading border=0 align=center height=100% width=100%>"
				+ "<tr><td align=center><font face=verdana size=3 color=green>Metrics Loading...<br><img src='graphics/pleasewait2.gif' width='82' height='10' border='0' alt=''></font></td></tr></table>");
			Response.Flush();
		for (int j = 0; j <= 100; j++)
			{
				Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
				Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
				Response.Flush();
			}
							
			#region variable declaration
			
			string strsql;
			MySql.Data.MySqlClient.MySqlDataReader myDataReader;
			#endregion

			clsDatabaseStuff myDatabaseStuff = new clsDatabaseStuff();
		
			// executing sql
			if (lstClient.SelectedItem.Text == "All")
				strsql = "SELECT pm_client.ClientName, pm_project.ProjectName, workflow_request.Subject as taskdesc, workflow_request.RequestDate as startdate, workflow_request.DeploymentDate as duedate, workflow_request.AssignedTo as Owner, workflow_request.Status FROM workflow_request INNER JOIN pm_project ON workflow_request.ProjectID = pm_project.ProjectID LEFT OUTER JOIN pm_client ON pm_project.ClientID = pm_client.ClientID WHERE      (workflow_request.Status <> '100' and workflow_request.Status <> 'Complete') and DateDiff(now(),workflow_request.deploymentdate) > -28 and DateDiff(now(),workflow_request.deploymentdate) > 0 order by clientname,ProjectName";
			else
			{
				int intClientID;
				// A failed parse leaves intClientID at 0; only this int enters the SQL text.
				int.TryParse(lstClient.SelectedItem.Value, out intClientID);
				// Adds a clientid match to the same past-due filters, which also excludes rows
				// without a client, since a null clientid never matches.
				strsql = "SELECT pm_client.ClientName, pm_project.ProjectName, workflow_request.Subject as TaskDesc, workflow_request.RequestDate As StartDate, workflow_request.deploymentdate as DueDate, workflow_request.assignedto as Owner, workflow_request.Status FROM workflow_request INNER JOIN pm_project ON workflow_request.ProjectID = pm_project.ProjectID LEFT OUTER JOIN pm_client ON pm_project.ClientID = pm_client.ClientID WHERE   pm_client.clientid = " + intClientID + " and    (workflow_request.Status <> '100' and workflow_request.Status <> 'Complete') and DateDiff(now(),workflow_request.deploymentdate) > -28 and DateDiff(now(),workflow_request.deploymentdate) > 0 order by clientname,ProjectName";
			}
				
			myDataReader = myDatabaseStuff.FillDataReader(strsql);
		// Building the datatable hard coded.
		// Start
		
		string strClientHolder = "";
		string strClientHolder2 = "nothing";
		string strProjectHolder = "";
		string strProjectHolder2 = "nothing";
		string strKPI = "";
		int intRowControl = 0;
		string color = "#f4f4f4";

		// Empties the earlier report so this selection's rows replace it.
		litKPI.Text = "";

			// Grouping, colour alternation and cell formatting match Page_Load.
			while (myDataReader.Read())
				{
					strClientHolder = myDataReader["clientname"].ToString();
					if (strClientHolder != strClientHolder2)
						{
							strKPI = "<tr bgcolor='#d7dfe1' height=25><td colspan='6' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon><b>" + HttpUtility.HtmlEncode(myDataReader["clientname"].ToString()) + "</b></td></tr>";
							strClientHolder2 = strClientHolder;
							strClientHolder = myDataReader["clientname"].ToString();
							strProjectHolder2 = "nothing";
							litKPI.Text = litKPI.Text + strKPI;
						}
					if (myDataReader["projectname"].ToString() != "")
						{
							strProjectHolder = myDataReader["projectname"].ToString();
							if (strProjectHolder != strProjectHolder2)
								{
									strKPI = "<tr bgcolor='#e4e4e4'><td width=50% colspan='1' style='BORDER-BOTTOM:1px outset'><b><font color=#3e3e3e>Project:&nbsp;" + HttpUtility.HtmlEncode(myDataReader["projectname"].ToString()) + "</b></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Due Date</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Status</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Owner</b></font></td></tr>";
									strProjectHolder2 = strProjectHolder;
									strProjectHolder = myDataReader["projectname"].ToString();
									litKPI.Text = litKPI.Text + strKPI;
								}
						}
						
					intRowControl = intRowControl + 1;
					if (color == "#f4f4f4")	color = "#F6F6F6";
					else if (color == "#F6F6F6") color = "#f4f4f4";
					strKPI = "<tr bgColor='" + color + "'>" 
						+ "	<td style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(myDataReader["taskdesc"].ToString()) + "</td>"
						+ "	<td  align='middle' style='BORDER-BOTTOM:1px solid #e4e4e4'><font color=red>" + string.Format("{0:d}",Convert.ToDateTime(myDataReader["duedate"])) + "</td>";
						if (myDataReader["status"].ToString() == "Assigned" || myDataReader["status"].ToString() == "Complete" || myDataReader["status"].ToString() == "Pending" || myDataReader["status"].ToString() == "Open")
						strKPI = strKPI	+ "	<td  align='middle' style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(myDataReader["status"].ToString()) + "</td>";
						else
						strKPI = strKPI	+ "	<td  align='middle' style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(myDataReader["status"].ToString()) + "%</td>" 
						;
						strKPI = strKPI	+ "	<td  align='center' style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(myDataReader["owner"].ToString()) + "&nbsp;</td>"
						;
					litKPI.Text = litKPI.Text + strKPI;
			
				}
			myDataReader.Close();
			
			// No rows read means a single message row replaces the empty table body.
			if (intRowControl == 0)
				{
					strKPI = "<tr bgColor='#f6f6f6'>"
						+ "		<td colspan=6 align=left >No Tasks are past due</td>"
						+ "	<td align='center'></td></tr>";
					litKPI.Text = litKPI.Text + strKPI;
				}
		//End
		
			Response.Write("<script>loading.style.display='none'</script>");

		}
	}
}
