/*
 * Builds an intranet report of open workflow requests whose due date falls between today and 27
 * days ahead, grouped by client and then by project. On the first request Page_Load fills the
 * client drop-down from pm_client, puts an "All" entry on top and renders every matching task.
 * Choosing a client posts back to lstClient_SelectedIndexChanged, which re-runs the same query,
 * narrowed to that client unless "All" is chosen. Both paths write a "Metrics Loading" banner
 * straight to the response ahead of the page markup, build the table rows as HTML text into
 * litKPI, and then emit a script that hides the banner.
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
	/// Summary description for modSHPMTasksNearDue1.
	/// </summary>
	public class modSHPMTasksNearDue1 : System.Web.UI.Page
	{
		/// <summary>
		/// Index 0 is the inserted "All" item; every other item carries clientid as its value and
		/// clientname as its text.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList lstClient;
		/// <summary>
		/// Receives the report as bare tr fragments, concatenated in reader order; each run clears
		/// it before appending.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litKPI;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
	
	#region	Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches the Load and SelectedIndexChanged handlers before
		/// base.OnInit, so both are in place when the page raises those events.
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
		/// Does its work only on the first request; on postback nothing here runs, and the list
		/// change handler rebuilds the report instead.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			
			
			if (!IsPostBack)
			{
				// The banner table gets id "loading" so the script written at the end of this
				// block can find and hide it once the rows are built.
				Response.Write("<table style='position:absolute' id=loading border=0 align=center height=100% width=100%>"
					+ "<tr><td align=center><font face=verdana size=3 color=green>Metrics Loading...<br><img src='graphics/pleasewait2.gif' width='82' height='10' border='0' alt=''></font></td></tr></table>");
				Response.Flush();
			// j runs from 0 to 100 inclusive, so 202 empty absolutely positioned divs are written,
			// with a flush after each pair.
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

				// This reader is bound to the list and closed before the task query opens its own
				// reader.
				myDataRead = myDatabaseStuff.FillDataReader(strsql);
				lstClient.DataSource = myDataRead;
				lstClient.DataTextField = "clientname";
				lstClient.DataValueField = "clientid";
				lstClient.DataBind();
				myDataRead.Close();
				// Insert a default option.
				lstClient.Items.Insert(0, "All");
						
		
				// executing sql
				strsql = "SELECT pm_client.ClientName, pm_project.ProjectName, workflow_request.Subject As TaskDesc, workflow_request.RequestDate As StartDate, workflow_request.deploymentdate as DueDate, workflow_request.assignedto as Owner, workflow_request.Status FROM workflow_request INNER JOIN pm_project ON workflow_request.ProjectID = pm_project.ProjectID LEFT OUTER JOIN pm_client ON pm_project.ClientID = pm_client.ClientID WHERE     (workflow_request.Status <> '100' and workflow_request.Status <> 'Complete')  and (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) <= 0) order by clientname,ProjectName";
		
				// Keeps requests whose status is neither '100' nor 'Complete' and whose MySQL
				// DATEDIFF(now, due date) lies in -27..0, meaning due from today through 27 days
				// out: a task due in 10 days gives -10 and is kept, one due yesterday gives 1 and
				// is dropped. A null due date fails both comparisons, so Convert.ToDateTime below
				// never receives DBNull. The client-then-project ordering is what the header
				// grouping depends on.
				myDataReader = myDatabaseStuff.FillDataReader(strsql);
		// Building the datatable hard coded.
		// Start
		
		string strClientHolder = "";
		// Seeded with a sentinel so that the first row's client name differs from it and emits the
		// first client header.
		string strClientHolder2 = "nothing";
		string strProjectHolder = "";
		string strProjectHolder2 = "nothing";
		// Holds the HTML of whichever header or task row is being built before it is appended to
		// litKPI.
		string strKPI = "";
		// Counts the task rows read; in this path no empty-result message is added, so no matches
		// leaves litKPI empty.
		int intRowControl = 0;
		// Background toggles between two light greys, starting so that the first task row gets
		// #F6F6F6.
		string color = "#f4f4f4";

		litKPI.Text = "";

			// Because rows arrive sorted, a header is written only when the client or project
			// differs from the previous row's. A null client from the outer join reads as "" and
			// gets a header with an empty name.
			while (myDataReader.Read())
				{
					strClientHolder = myDataReader["clientname"].ToString();
					if (strClientHolder != strClientHolder2)
						{
							strKPI = "<tr bgcolor='#d7dfe1' height=25><td colspan='6' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon><b>" + HttpUtility.HtmlEncode(myDataReader["clientname"].ToString()) + "</b></td></tr>";
							strClientHolder2 = strClientHolder;
							strClientHolder = myDataReader["clientname"].ToString();
							// Resetting the project sentinel forces a project header under every
							// new client, even when the project name matches the last one under
							// the previous client.
							strProjectHolder2 = "nothing";
							litKPI.Text = litKPI.Text + strKPI;
						}
					// A row with an empty project name gets no project header and sits under
					// whichever header was written last.
					if (myDataReader["projectname"].ToString() != "")
						{
							strProjectHolder = myDataReader["projectname"].ToString();
							if (strProjectHolder != strProjectHolder2)
								{
									// The project header also supplies the Due Date, Status and
									// Owner captions for the task rows that follow it.
									strKPI = "<tr bgcolor='#e4e4e4'><td width=50% colspan='1' style='BORDER-BOTTOM:1px outset'><b><font color=#3e3e3e>Project:&nbsp;" + HttpUtility.HtmlEncode(myDataReader["projectname"].ToString()) + "</b></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Due Date</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Status</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Owner</b></font></td></tr>";
									strProjectHolder2 = strProjectHolder;
									strProjectHolder = myDataReader["projectname"].ToString();
									litKPI.Text = litKPI.Text + strKPI;
								}
						}
						
					intRowControl = intRowControl + 1;
					// Alternation runs across headers: three consecutive tasks get #F6F6F6,
					// #f4f4f4, #F6F6F6 whichever groups they fall in.
					if (color == "#f4f4f4")	color = "#F6F6F6";
					else if (color == "#F6F6F6") color = "#f4f4f4";
					// Text from the database is HTML-encoded; the due date uses the current
					// culture's short date pattern.
					strKPI = "<tr bgColor='" + color + "'>" 
						+ "	<td style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(myDataReader["taskdesc"].ToString()) + "</td>"
						+ "	<td  align='middle' style='BORDER-BOTTOM:1px solid #e4e4e4'><font color=#ff6600>" + string.Format("{0:d}",Convert.ToDateTime(myDataReader["duedate"])) + "</td>";
						// The four named statuses print unchanged; any other value is shown as a
						// percentage, so a status of "50" renders as "50%".
						if (myDataReader["status"].ToString() == "Assigned" || myDataReader["status"].ToString() == "Complete" || myDataReader["status"].ToString() == "Pending" || myDataReader["status"].ToString() == "Open")
						strKPI = strKPI	+ "	<td  align='middle' style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(myDataReader["status"].ToString()) + "</td>";
						else
						strKPI = strKPI	+ "	<td  align='middle' style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(myDataReader["status"].ToString()) + "%</td>" 
						;
						// The trailing &nbsp; keeps the owner cell from collapsing when the owner
						// is blank.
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
		/// Runs on postback when the selection changes; it leaves the list items as they are,
		/// rebuilds the report for the selected client, and adds a message row when nothing
		/// matches.
		/// </summary>
		private void lstClient_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			
			// Same banner and 202-div padding as Page_Load, written before the query runs.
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
				strsql = "SELECT pm_client.ClientName, pm_project.ProjectName, workflow_request.Subject As TaskDesc, workflow_request.RequestDate As StartDate, workflow_request.deploymentdate as DueDate, workflow_request.assignedto as Owner, workflow_request.Status FROM workflow_request INNER JOIN pm_project ON workflow_request.ProjectID = pm_project.ProjectID LEFT OUTER JOIN pm_client ON pm_project.ClientID = pm_client.ClientID WHERE     (workflow_request.Status <> '100' and workflow_request.Status <> 'Complete')  and (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) <= 0) order by clientname,ProjectName";
			else
			{
				// A value that fails to parse leaves intClientID at 0; since only an int is
				// concatenated, the SQL text gets digits only.
				int intClientID;
				int.TryParse(lstClient.SelectedItem.Value, out intClientID);
				// Same filters as the "All" query plus a clientid match, which also drops rows
				// with no client, because a null clientid never equals the number.
				strsql = "SELECT pm_client.ClientName, pm_project.ProjectName, workflow_request.Subject As TaskDesc, workflow_request.RequestDate As StartDate, workflow_request.deploymentdate as DueDate, workflow_request.assignedto as Owner, workflow_request.Status FROM workflow_request INNER JOIN pm_project ON workflow_request.ProjectID = pm_project.ProjectID LEFT OUTER JOIN pm_client ON pm_project.ClientID = pm_client.ClientID WHERE  pm_client.clientid = " + intClientID + " and    (workflow_request.Status <> '100' and workflow_request.Status <> 'Complete')  and (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) <= 0)  order by clientname,ProjectName";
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

		// Clears the previous report so the new selection replaces it rather than extending it.
		litKPI.Text = "";

			// Same grouping, alternation and cell rules as in Page_Load.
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
						+ "	<td  align='middle' style='BORDER-BOTTOM:1px solid #e4e4e4'><font color=#ff6600>" + string.Format("{0:d}",Convert.ToDateTime(myDataReader["duedate"])) + "</td>";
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
			
			// With no task rows read, a single message row is appended so the table is not left
			// blank.
			if (intRowControl == 0)
				{
					strKPI = "<tr bgColor='#f6f6f6'>"
						+ "		<td colspan=6 align=left >No Tasks are nearing due date</td>"
						+ "	<td align='center'></td></tr>";
					litKPI.Text = litKPI.Text + strKPI;
				}
		//End
		
			Response.Write("<script>loading.style.display='none'</script>");


		}
	}
}
