/*
 * Lists open workflow requests that have dependencies as HTML table rows, grouped under client and
 * project headers. On the first request, Page_Load fills the client drop-down from pm_client and
 * builds the unfiltered list. Changing the selection posts back, and the change handler rebuilds
 * the list, filtered to one client unless "All" is chosen. Both paths first write and flush a
 * loading banner straight to the response and end by writing a script that hides it by its id.
 * Grouping depends on the query ordering by client name and then project name, because a header is
 * emitted whenever a name differs from the previous row's.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;


namespace Intranet
{
	/// <summary>
	/// Page whose output is the row markup accumulated in litKPI, built by the same loop in both
	/// Page_Load and the selection handler.
	/// </summary>
	public class modSHPMDependencies1 : System.Web.UI.Page
	{
		/// <summary>
		/// Client filter: each item's text is clientname and its value is clientid, and item 0 is
		/// "All", whose text and value are both "All".
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList lstClient;
		/// <summary>
		/// Receives the concatenated row HTML; every build clears it first, so a postback's list
		/// replaces the previous one rather than appending to it.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litKPI;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		/// <summary>
		/// Does nothing on postbacks, so after the first request only
		/// lstClient_SelectedIndexChanged changes the list.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
				{

				// Written directly to the response, ahead of the page's rendered markup, and
				// flushed so the browser shows it while the queries run; the id "loading" is what
				// the closing script hides.
				Response.Write("<table style='position:absolute' id=loading border=0 align=center height=100% width=100%><tr><td align=center><font face=verdana size=3 color=green>Metrics Loading...<br><img src='graphics/pleasewait2.gif' width='82' height='10' border='0' alt=''></font></td></tr></table>");
			   Response.Flush();
			   // Sends 202 empty absolutely positioned divs, flushing after each pair, before any
			   // query starts.
			   for(int i=0;i<=100;i++)
				{
				Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
				Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
				Response.Flush();
				}
		
			// Counts data rows; here it is never checked, so an empty result leaves litKPI empty,
			// with no "No dependencies." row as the handler adds.
			int k=0;
			string strSQL,cleanvalstring1;
			MySqlDataReader rstTasks,rst1;
			string qt=Convert.ToChar(34) + "";
			string sq=Convert.ToChar(39) + "";
			clsDatabaseStuff myDatabase = new clsDatabaseStuff();
			string strUserID = Request["UserID"];

			strSQL = "select clientid,clientname from pm_client order by ClientName";
			rst1 = myDatabase.FillDataReader(strSQL);

			lstClient.DataSource = rst1;
			lstClient.DataTextField="clientname";
			lstClient.DataValueField="clientid";
			// DataBind replaces the item list, so "All" can only be inserted after binding or it
			// would be lost.
			lstClient.DataBind();
			rst1.Close();
			
			lstClient.Items.Insert(0,"All");

			// The inner join keeps only requests with a project, while the left join keeps
			// projects without a client, whose clientname then reads as an empty string. Requests
			// with status '100' or 'Complete' are excluded, and so are requests whose Dependencies
			// is empty or NULL.
			strSQL = "SELECT PM_client.ClientName, PM_project.ProjectName, workflow_request.subject as TaskDesc,Dependencies, workflow_request.requestdate As StartDate, workflow_request.deploymentdate as DueDate, workflow_request.assignedto as Owner, workflow_request.Status FROM workflow_request INNER JOIN PM_project ON workflow_request.ProjectID = PM_project.ProjectID LEFT OUTER JOIN PM_client ON PM_project.ClientID = PM_client.ClientID WHERE    ( workflow_request.Status <> '100' and  workflow_request.Status <> 'Complete' ) and Dependencies <> '' order by clientname,ProjectName";
				rstTasks = myDatabase.FillDataReader(strSQL);

				string selClient = "";
				// Starts as "nothing" so the first row's client always differs and prints a
				// header, including the empty name of a clientless row; only a client actually
				// named "nothing" would miss its first header.
				string sumClient = "nothing";
				string selProject = "";
				// Not reset when the client changes, so a project header is printed only when the
				// project name differs from the previous row's, whichever client that row belongs
				// to.
				string sumProject = "nothing";
				string lCol = "";

			string cleanvalstring = Convert.ToChar(39) + "";
			int cntr=0;

		
				// The colour is toggled before each row is built, so the first data row gets
				// #F6F6F6, the second #f4f4f4, and so on.
				string rowColor = "#f4f4f4";
				litKPI.Text = "";


						while(rstTasks.Read())
						{
							selClient = rstTasks["clientname"].ToString();

							if (selClient != sumClient)//client name print
							{
								lCol = "<tr bgcolor='#d7dfe1' height=25><td colspan='6' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon><b>" + HttpUtility.HtmlEncode(rstTasks["clientname"].ToString()) + "</b></td></tr>";
								sumClient = selClient;
								selClient = rstTasks["clientname"].ToString();
								litKPI.Text += lCol;

							}
				
							// Rows with an empty project name get no project header and fall under
							// the last header printed.
							if(rstTasks["projectname"].ToString() != "")
							{
								
		
									selProject = rstTasks["projectname"].ToString();
									if (selProject != sumProject)
									{
										lCol = "<tr bgcolor='#e4e4e4'><td width=40% colspan='1' style='BORDER-BOTTOM:1px outset'><b><font color=#3e3e3e>Project:&nbsp;" + HttpUtility.HtmlEncode(rstTasks["projectname"].ToString()) +  "</b></td>";
										lCol += "<td style='BORDER-BOTTOM:1px outset' width='30%'>" +
											"<font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Task</b></font></td>" +
											"<td style='BORDER-BOTTOM:1px outset' align='center' width='10%'>" +
											"<font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Due Date</b></font></td>" +
											"<td style='BORDER-BOTTOM:1px outset' align='center' width='10%'>" +
											"<font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Status</b></font></td>" +
											"<td style='BORDER-BOTTOM:1px outset' align='center' width='10%'>" +
											"<font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Owner</b></font></td></tr>";
										sumProject = selProject;
										selProject = rstTasks["projectname"].ToString();
										litKPI.Text += lCol;
									}


							
							}
							k++;
							if (rowColor == "#f4f4f4")
								rowColor = "#F6F6F6";
							else
								if (rowColor == "#F6F6F6")
								rowColor = "#f4f4f4";

							// The due date is rendered with the short date pattern "{0:d}" of the
							// current culture; every text field is HTML-encoded before
							// concatenation.
							lCol = "<tr bgColor='" + rowColor + "'>" +

								"\t<td style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(rstTasks["dependencies"].ToString()) + "</td>" +
								"\t<td style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(rstTasks["taskdesc"].ToString()) + "</td>" +
								"\t<td  align='middle' style='BORDER-BOTTOM:1px solid #e4e4e4'><font color=black>" + String.Format("{0:d}",Convert.ToDateTime(rstTasks["duedate"])) + "</td>";
							// These four statuses print as words; any other value is taken as a
							// percentage and gets a "%" suffix, so "40" shows as "40%".
							if (rstTasks["status"].ToString()== "Assigned" ||  rstTasks["status"].ToString()== "Complete" ||  rstTasks["status"].ToString()== "Pending" ||  rstTasks["status"].ToString()== "Open")
								lCol += "\t<td  align='middle' style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(rstTasks["status"].ToString()) +  "</td>";
							else
								lCol += "\t<td  align='middle' style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(rstTasks["status"].ToString()) +  "%</td>";
							
							// The trailing &nbsp; keeps the cell from being empty when the owner
							// is blank.
							lCol += "\t<td  align='center' style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(rstTasks["owner"].ToString()) + "&nbsp;</td>";

							litKPI.Text += lCol;


						}
						rstTasks.Close();
						// Written only after every row is built. Because Response.Write output
						// precedes the page's rendered markup, the browser hides the banner when
						// it reaches this script, before the table arrives.
						Response.Write("<script>loading.style.display='none'</script>");
				}
				
				
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Handlers must be wired before base.OnInit so that Load and the selection event reach
		/// this page's methods.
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
		/// Runs on a postback after Page_Load, which skips its work on postbacks, and rebuilds the
		/// whole list for the chosen client. It repeats Page_Load's banner, loop and row layout, so
		/// a change to one copy must be made to both.
		/// </summary>
		private void lstClient_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Response.Write("<table style='position:absolute' id=loading border=0 align=center height=100% width=100%><tr><td align=center><font face=verdana size=3 color=green>Metrics Loading...<br><img src='graphics/pleasewait2.gif' width='82' height='10' border='0' alt=''></font></td></tr></table>");
			Response.Flush();
			for(int i=0;i<=100;i++)
			{
				Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
				Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
				Response.Flush();
			}
		
			int k=0;
			string strSQL,cleanvalstring1;
			MySqlDataReader rstTasks,rst1;
			string qt=Convert.ToChar(34) + "";
			string sq=Convert.ToChar(39) + "";
			clsDatabaseStuff myDatabase = new clsDatabaseStuff();


			// Compares the item text. Any other choice embeds the selected clientid, escaped with
			// MySqlHelper.EscapeString, inside quotes. Filtering on PM_client.clientid also drops
			// projects that have no client.
			if(lstClient.SelectedItem.Text =="All") 
				strSQL = "SELECT PM_client.ClientName, PM_project.ProjectName, workflow_request.subject as TaskDesc,Dependencies, workflow_request.requestdate As StartDate, workflow_request.deploymentdate as DueDate, workflow_request.assignedto as Owner, workflow_request.Status FROM workflow_request INNER JOIN PM_project ON workflow_request.ProjectID = PM_project.ProjectID LEFT OUTER JOIN PM_client ON PM_project.ClientID = PM_client.ClientID WHERE    ( workflow_request.Status <> '100' and  workflow_request.Status <> 'Complete' ) and Dependencies <> '' order by clientname,ProjectName";
			else
				strSQL = "SELECT PM_client.ClientName, PM_project.ProjectName, workflow_request.subject as TaskDesc,Dependencies, workflow_request.requestdate As StartDate, workflow_request.deploymentdate as DueDate, workflow_request.assignedto as Owner, workflow_request.Status FROM workflow_request INNER JOIN PM_project ON workflow_request.ProjectID = PM_project.ProjectID LEFT OUTER JOIN PM_client ON PM_project.ClientID = PM_client.ClientID WHERE  PM_client.clientid = '" + MySqlHelper.EscapeString(lstClient.SelectedItem.Value) + "' and   ( workflow_request.Status <> '100' and  workflow_request.Status <> 'Complete' ) and Dependencies <> '' order by clientname,ProjectName"; 
			rstTasks = myDatabase.FillDataReader(strSQL);

			string selClient = "";
			string sumClient = "nothing";
			string selProject = "";
			string sumProject = "nothing";
			string lCol = "";

				

				

			string cleanvalstring = Convert.ToChar(39) + "";
			int cntr=0;

		
				string rowColor = "#f4f4f4";
				litKPI.Text = "";


						while(rstTasks.Read())
						{
							selClient = rstTasks["clientname"].ToString();

							if (selClient != sumClient)//client name print
							{
								lCol = "<tr bgcolor='#d7dfe1' height=25><td colspan='6' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon><b>" + HttpUtility.HtmlEncode(rstTasks["clientname"].ToString()) + "</b></td></tr>";
								sumClient = selClient;
								selClient = rstTasks["clientname"].ToString();
								litKPI.Text += lCol;

							}
				
							if(rstTasks["projectname"].ToString() != "")
							{
								
		
								selProject = rstTasks["projectname"].ToString();
								if (selProject != sumProject)
								{
									lCol = "<tr bgcolor='#e4e4e4'><td width=40% colspan='1' style='BORDER-BOTTOM:1px outset'><b><font color=#3e3e3e>Project:&nbsp;" + HttpUtility.HtmlEncode(rstTasks["projectname"].ToString()) +  "</b></td>";
									lCol += "<td style='BORDER-BOTTOM:1px outset' width='30%'>" +
										"<font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Task</b></font></td>" +
										"<td style='BORDER-BOTTOM:1px outset' align='center' width='10%'>" +
										"<font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Due Date</b></font></td>" +
										"<td style='BORDER-BOTTOM:1px outset' align='center' width='10%'>" +
										"<font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Status</b></font></td>" +
										"<td style='BORDER-BOTTOM:1px outset' align='center' width='10%'>" +
										"<font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Owner</b></font></td></tr>";
									sumProject = selProject;
									selProject = rstTasks["projectname"].ToString();
									litKPI.Text += lCol;
								}


							
							}
							k++;
							if (rowColor == "#f4f4f4")
								rowColor = "#F6F6F6";
							else
								if (rowColor == "#F6F6F6")
								rowColor = "#f4f4f4";

							lCol = "<tr bgColor='" + rowColor + "'>" +

								"\t<td style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(rstTasks["dependencies"].ToString()) + "</td>" +
								"\t<td style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(rstTasks["taskdesc"].ToString()) + "</td>" +
								"\t<td  align='middle' style='BORDER-BOTTOM:1px solid #e4e4e4'><font color=black>" + String.Format("{0:d}",Convert.ToDateTime(rstTasks["duedate"])) + "</td>";
							if (rstTasks["status"].ToString()== "Assigned" ||  rstTasks["status"].ToString()== "Complete" ||  rstTasks["status"].ToString()== "Pending" ||  rstTasks["status"].ToString()== "Open")
								lCol += "\t<td  align='middle' style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(rstTasks["status"].ToString()) +  "</td>";
							else
								lCol += "\t<td  align='middle' style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(rstTasks["status"].ToString()) +  "%</td>";
							
							lCol += "\t<td  align='center' style='BORDER-BOTTOM:1px solid #e4e4e4'>" + HttpUtility.HtmlEncode(rstTasks["owner"].ToString()) + "&nbsp;</td>";

							litKPI.Text += lCol;


						}
						rstTasks.Close();
						
			
			// When the query returns no rows, k is still 0 and a single "No dependencies." row is
			// added in place of the list.
			if (k==0)
			{
				lCol = "<tr bgColor='#f6f6f6'>" +
					"\t\t<td colspan=6 align=left >No dependencies.</td>" +
					"\t<td align='center'></td></tr>";
				litKPI.Text += lCol;
			}
			// Hides the banner the same way as at the end of Page_Load, after the placeholder row
			// is added.
			Response.Write("<script>loading.style.display='none'</script>");
		}
	}

	
}
