/*
 * Computes task metrics over workflow requests: six overall counts (total, completed, completed on
 * time, completed late, nearing due and past due) shown in labels, plus a per-project breakdown
 * built as HTML table rows in a literal. On the first request Page_Load fills the client list with
 * "All" on top and builds both parts for every client. When the client selection changes on a
 * postback, lstClient_SelectedIndexChanged rebuilds the same two parts, filtered to the chosen
 * client's ID. The overall counts come from one UNION query, read row by row through
 * clsDatabaseStuff. The breakdown is built on its own MySQL connection in two temporary tables:
 * one row per project holds its total, and a scratch table is filled, copied in by ProjectID and
 * emptied once for each other metric, after which the rows are read and rendered.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;


namespace Intranet
{
	/// <summary>
	/// Code-behind for the metrics page. ASP.NET assigns the protected control fields below from
	/// the controls with matching IDs in the page markup.
	/// </summary>
	public class modSHPMKeyMetrics1 : System.Web.UI.Page
	{
		/// <summary>
		/// Gets only &lt;tr&gt; rows, so the enclosing table has to come from the page markup. Each
		/// build resets its Text to empty and then appends a client header, a category header or a
		/// project row for every record read.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litKPI;
		/// <summary>
		/// Holds the clients bound from pm_client, with an "All" item inserted at index 0. That
		/// item was added from a string only, so its Value is also "All". The selected item's text
		/// picks between the unfiltered and the per-client queries, and its value is parsed as the
		/// client ID.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList lstClient;
		protected System.Web.UI.WebControls.DropDownList lstProject;
		protected System.Web.UI.WebControls.DropDownList lstTask;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		/// <summary>
		/// The six count labels are filled from the summary rows strictly by position: total,
		/// completed, on time, nearing due, past due, then late. Only lblPastDue and lblLate also
		/// change colour and weight.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblTotalTasks;
		protected System.Web.UI.WebControls.Label lblOnTime;
		protected System.Web.UI.WebControls.Label lblPastDue;
		protected System.Web.UI.WebControls.Label lblCompleted;
		protected System.Web.UI.WebControls.Label lblNearingDue;
		protected System.Web.UI.WebControls.Label lblLate;
		/// <summary>
		/// Shows the text of the selected client, which is "All" on the first load.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblClientName;
	
		
		/// <summary>
		/// Does its work only on the first request. On a postback from the client list, Load fires
		/// before the SelectedIndexChanged handler, and this method skips everything, so the
		/// figures are rebuilt once, by that handler alone.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			if(!IsPostBack)
			{
			
				// A Response.Write made during Load goes out ahead of the page's rendered markup.
				// Flushing sends this banner to the browser before the database work starts. The
				// table's id, loading, is what the script written at the end hides.
				Response.Write("<table style='position:absolute' id=loading border=0 align=center height=100% width=100%><tr><td align=center><font face=verdana size=3 color=green>Metrics Loading...<br><img src='graphics/pleasewait2.gif' width='82' height='10' border='0' alt=''></font></td></tr></table>");
				Response.Flush();
				int i;
				// Runs 101 times (i from 0 through 100). It writes 202 empty divs, all absolutely
				// positioned at top:5px so they stack in one place, and flushes after each pair.
				// When the loop ends i holds 101, and it is reset before it is used again.
				for(i = 0; i<=100; i++)
				{
				Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
				Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
				Response.Flush();
				}

				string sqlstring;
				MySqlDataReader dr;
			
				// Used only for the client list and the summary counts. The per-project breakdown
				// opens its own MySqlConnection further down.
				clsDatabaseStuff objDatabase = new clsDatabaseStuff();
			
				// The clients come back sorted by name, and that becomes the list order below
				// "All".
				sqlstring = "select clientid,clientname from pm_client order by ClientName";
			
				dr = objDatabase.FillDataReader(sqlstring);
				lstClient.DataSource = dr;
				lstClient.DataTextField = "clientname" ;
				lstClient.DataValueField = "clientid" ;
				// The reader is closed right after binding, before the same helper is asked for
				// another reader.
				lstClient.DataBind();
				dr.Close();
				// Inserted after DataBind, so the bound items do not replace it. Nothing is
				// selected yet on a first load, so a DropDownList reports item 0 as selected, and
				// the rest of this method runs in "All" mode.
				lstClient.Items.Insert(0,"All");
				lblClientName.Text = lstClient.SelectedItem.Text;

				long clientID = 0;
				// For "All", TryParse fails and clientID stays 0. That value is only used in the
				// per-client branch, which this first load does not take. For a bound client, a
				// value such as "17" parses to 17 and is concatenated into the WHERE clauses as a
				// number.
				long.TryParse(lstClient.SelectedItem.Value, out clientID);

				//get tasks total,complete,nearingdue,pastdue,late, on time

				if(lstClient.SelectedItem.Text == "All")
							sqlstring = "SELECT   1, 'total', COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   UNION  SELECT    2,'complete', COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   WHERE      (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')  Union SELECT  3,'ontime',   COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   WHERE     (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')  and   workflow_request.deploymentdate >= completedate Union SELECT 4,'nearingdue',    COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   WHERE      (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) <= 0 and (workflow_request.Status <> '100' AND workflow_request.Status <> 'Complete') )   UNION SELECT  5,'pastdue',   COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID  WHERE     (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) > 0 and (workflow_request.Status <> '100' AND workflow_request.Status <> 'Complete') )  UNION SELECT  6,'late',   COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   WHERE     (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')   and workflow_request.deploymentdate < completedate ";
						else
							sqlstring = "SELECT   1, 'total', COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID  WHERE pm_project.ClientID =" + clientID + "  UNION  SELECT    2,'complete', COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   WHERE     (pm_project.ClientID = " + clientID + ") and  (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')  Union SELECT  3,'ontime',   COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   WHERE     (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')  and   (pm_project.ClientID = " + clientID + ") and workflow_request.deploymentdate >= completedate Union SELECT 4,'nearingdue',    COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   WHERE     (pm_project.ClientID = " + clientID + ") and (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) <= 0 and (workflow_request.Status <> '100' AND workflow_request.Status <> 'Complete') )   UNION SELECT  5,'pastdue',   COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID  WHERE     (pm_project.ClientID = " + clientID + ") and (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) > 0 and (workflow_request.Status <> '100' AND workflow_request.Status <> 'Complete') )  UNION SELECT  6,'late',   COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   WHERE     (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')  and   (pm_project.ClientID = " + clientID + ") and workflow_request.deploymentdate < completedate ";
				// The query has six SELECTs tagged 1 to 6, each counting requests joined to
				// pm_project. A request counts as complete when Status is '100' or 'Complete'. On
				// time means complete with deploymentdate >= completedate, and late means complete
				// with deploymentdate < completedate. DATEDIFF(now(), deploymentdate) is today
				// minus the deployment date in days. Nearing due needs a value in -27..0 and an
				// open status. Past due needs a value above 0 (which also passes the > -28 test)
				// and an open status.
				dr = objDatabase.FillDataReader(sqlstring);
				try
				{
					// Each block moves to the next row and reads its cnt. If no row is left, Read
					// returns false and the indexer throws. The empty catch then leaves that label
					// with the text it already had, and the later blocks keep trying. Labels are
					// matched to rows by the order the rows arrive, not by the 1-6 tag or the name
					// column.
					dr.Read();
					lblTotalTasks.Text = dr["cnt"].ToString();
				}catch(Exception err){ }
				try
				{
					dr.Read();
					lblCompleted.Text = dr["cnt"].ToString();
				}catch(Exception err){ }
				try
				{
					dr.Read();
					lblOnTime.Text= dr["cnt"].ToString(); 
				}catch(Exception err){ }
				try
				{
					dr.Read();
					lblNearingDue.Text = dr["cnt"].ToString();
				}catch(Exception err){ }
				try
				{
					dr.Read();
					// The count is compared as text, so only a count that prints as "0" gets the
					// plain black style. Any other value, for example "3", turns the label red and
					// bold.
					if(dr["cnt"].ToString() == "0")
						{
							lblPastDue .ForeColor = System.Drawing.Color.Black;
							lblPastDue.Font.Bold = false;
							lblPastDue .Text  =dr["cnt"].ToString();
						}else{
							lblPastDue .ForeColor = System.Drawing.Color.Red;
							lblPastDue.Font.Bold = true;
							lblPastDue .Text  =dr["cnt"].ToString();
						}
				}catch(Exception err){ }
				try
				{
					// The sixth row is the late count, and it gets the same zero / non-zero
					// styling as past due.
					dr.Read();
					if(dr["cnt"].ToString() == "0")
					{
						lblLate.ForeColor = System.Drawing.Color.Black;
						lblLate.Font.Bold = false;
						lblLate.Text = dr["cnt"].ToString();
					}else{
						lblLate.ForeColor = System.Drawing.Color.Red;
						lblLate.Font.Bold = true;
						lblLate.Text = dr["cnt"].ToString();
					}
				}catch(Exception err){ }

				
				// Frees the reader before the breakdown starts on a different connection.
				dr.Close();
					
				
				// ** report for OPX tasks
				string connStr = "Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD;Connection Reset=true";
				// Every temporary-table statement below runs through this one connection and the
				// single cmd object. MySQL temporary tables are visible only to the session that
				// created them, so a statement sent on any other connection would not see
				// tmpOPXMetrics.
				MySqlConnection conn = new MySqlConnection(connStr);
				MySqlCommand cmd = new MySqlCommand();  

				cmd.Connection = conn;
				conn.Open();
				
				// The main result table has one row per project. Every metric column is unsigned
				// and defaults to 0, so a metric that no later pass sets for a project is shown as
				// 0.
				sqlstring="CREATE TEMPORARY TABLE tmpOPXMetrics (     ClientName VARCHAR(50) NOT NULL     ,Category VARCHAR(50) NOT NULL     , Projectname VARCHAR(50) NOT NULL     , TotalTasks  INT UNSIGNED NOT NULL DEFAULT 0     , CompletedTasks INT UNSIGNED NOT NULL DEFAULT 0, CompletedOnTime INT UNSIGNED NOT NULL DEFAULT 0, NearingDue INT UNSIGNED NOT NULL DEFAULT 0, PastDue INT UNSIGNED NOT NULL DEFAULT 0, Late INT UNSIGNED NOT NULL DEFAULT 0, ProjectID INT NOT NULL);";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				
				// A scratch table with the same metric columns but no ClientName. Each pass below
				// fills only Category, ProjectName, ProjectID and the one metric it computes, and
				// the other columns keep their default of 0.
				sqlstring="CREATE TEMPORARY TABLE tmpOPXMetrics2 (  Category VARCHAR(50) NOT NULL, Projectname VARCHAR(50) NOT NULL, TotalTasks  INT UNSIGNED NOT NULL DEFAULT 0, CompletedTasks INT UNSIGNED NOT NULL DEFAULT 0, CompletedOnTime INT UNSIGNED NOT NULL DEFAULT 0, NearingDue INT UNSIGNED NOT NULL DEFAULT 0, PastDue INT UNSIGNED NOT NULL DEFAULT 0 , Late INT UNSIGNED NOT NULL DEFAULT 0, ProjectID INT NOT NULL );";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();

				// This insert creates the only rows the table will ever show. There is one row per
				// project that has at least one task (INNER JOIN to workflow_request), grouped
				// down to ProjectID so same-named projects stay separate. Later steps only update
				// these rows. IFNULL turns a NULL client, category or project name into '' for the NOT
				// NULL columns.
				if(lstClient.SelectedItem.Text =="All")
					sqlstring="insert into tmpOPXMetrics(ClientName,Category,ProjectName,TotalTasks,ProjectID) SELECT   IfNULL(ClientName, '') AS ClientName,  IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID left JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID  GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				else
					sqlstring="insert into tmpOPXMetrics(ClientName,Category,ProjectName,TotalTasks,ProjectID) SELECT   ClientName,  IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID left JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID WHERE     (pm_client.ClientID = " + clientID + ") GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				// In the per-client branch, the WHERE on pm_client.ClientID also drops projects
				// whose client row is missing. Only the chosen client's projects get rows, and if
				// that client has no tasks at all, tmpOPXMetrics stays empty.
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();

				// Completed pass: counts requests with Status '100' or 'Complete' for each
				// project. This GROUP BY also lists pm_client.ClientID, but a project joins to at
				// most one client, so there is still one row per ProjectID.
				if(lstClient.SelectedItem.Text =="All")
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,CompletedTasks,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Cnt, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID left JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID WHERE    ((workflow_request.Status = '100' OR workflow_request.Status = 'Complete') ) GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID, pm_client.ClientID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				else
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,CompletedTasks,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Cnt, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID left JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID WHERE     (pm_client.ClientID = " + clientID + ") AND ((workflow_request.Status = '100' OR workflow_request.Status = 'Complete') ) GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID, pm_client.ClientID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				// Counts are copied back by matching ProjectID. A project with no
				// row in tmpOPXMetrics2 keeps the column default of 0.
				sqlstring="update tmpOPXMetrics A,tmpOPXMetrics2 B  set A.CompletedTasks = B.completedtasks where A.ProjectID=B.ProjectID  ";
								cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				// Emptying the scratch table between passes matters. A multi-table UPDATE can take
				// its value from any matching B row, so a leftover completed-pass row (whose
				// NearingDue is 0) could overwrite the real nearing-due count for the same
				// ProjectID in the next update.
				sqlstring="delete from tmpOPXMetrics2";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();			

				// Nearing-due pass: counts open requests whose deployment date is today or up to
				// 27 days ahead. A date 10 days ahead gives DATEDIFF -10 and is counted. A date 28
				// days ahead gives -28 and is not. A NULL deployment date makes DATEDIFF NULL, so
				// that request falls into neither this pass nor the past-due one.
				if(lstClient.SelectedItem.Text == "All")
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,Nearingdue,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID left JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID WHERE     (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) <= 0 and (workflow_request.Status <> '100' AND workflow_request.Status <> 'Complete') ) GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				else
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,Nearingdue,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID left JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID WHERE     (pm_client.ClientID = " + clientID + ") and (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) <= 0 and (workflow_request.Status <> '100' AND workflow_request.Status <> 'Complete') ) GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				// Copies nearing-due counts by ProjectID. Projects with no open request in the
				// window keep 0.
				sqlstring="update tmpOPXMetrics A,tmpOPXMetrics2 B  set A.NearingDue = B.NearingDue where A.ProjectID=B.ProjectID  ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				sqlstring="delete from tmpOPXMetrics2";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();		
	
				// Past-due pass: counts open requests whose deployment date is before today. A
				// date 3 days ago gives DATEDIFF 3, which is above 0, so it is counted. Today
				// gives 0, which belongs to nearing due instead.
				if(lstClient.SelectedItem.Text == "All")
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,pastdue,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID left JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID WHERE  (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) > 0 and (workflow_request.Status <> '100' AND workflow_request.Status <> 'Complete') ) GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				else
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,pastdue,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID left JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID WHERE     (pm_client.ClientID = " + clientID + ") and (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) > 0 and (workflow_request.Status <> '100' AND workflow_request.Status <> 'Complete') ) GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				// Copies the past-due counts into the main table, again matched on ProjectID.
				sqlstring="update tmpOPXMetrics A,tmpOPXMetrics2 B  set A.pastdue = B.pastdue where A.ProjectID=B.ProjectID  ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				sqlstring="delete from tmpOPXMetrics2";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();		

				// On-time pass: counts complete requests whose deploymentdate is on or after
				// completedate. If either date is NULL, the comparison is unknown, so the request
				// is counted as neither on time nor late, though it still counts as completed.
				if(lstClient.SelectedItem.Text == "All")
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,completedontime,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID leFT JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID  WHERE   (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')  and  workflow_request.deploymentdate >= completedate GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				else
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,completedontime,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID leFT JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID  WHERE   (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')  and   (pm_client.ClientID = " + clientID + ") and workflow_request.deploymentdate >= completedate GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				// Copies on-time counts by ProjectID. The scratch table is cleared again before
				// the late pass.
				sqlstring="update tmpOPXMetrics A,tmpOPXMetrics2 B  set A.completedontime = B.completedontime where A.ProjectID=B.ProjectID  ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				sqlstring="delete from tmpOPXMetrics2";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();		

				// Late pass: counts complete requests finished after their deployment date, the
				// strict opposite of the on-time comparison.
				if(lstClient.SelectedItem.Text == "All")
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,late,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID leFT JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID  WHERE   (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')   and workflow_request.deploymentdate < completedate GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				else
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,late,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID leFT JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID  WHERE   (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')  and   (pm_client.ClientID = " + clientID + ") and workflow_request.deploymentdate < completedate GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				// The last pass. No delete follows, because nothing reads tmpOPXMetrics2 after
				// this update.
				sqlstring="update tmpOPXMetrics A,tmpOPXMetrics2 B  set A.late = B.late where A.ProjectID=B.ProjectID  ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				
				// The header logic below only groups correctly when rows for the same client and
				// category arrive next to each other. The rows were inserted in client, category,
				// project order, and this select adds no ORDER BY of its own.
				sqlstring = "select clientname,category,projectname,totaltasks,completedtasks,completedontime,nearingdue,pastdue,late from tmpOPXMetrics";

				cmd.CommandText = sqlstring; 
				dr = cmd.ExecuteReader();
			
				string sclientname = "";
				// Both "previous" values start at a sentinel instead of "". A client or category
				// that IFNULL turned into '' then still differs from the sentinel on the first
				// row, so it gets its header.
				string prviousclientname = "nothing";
				string scategory = "";
				string previouscategory = "nothing";
				
				string item = "";
				i = 0;
				// The shade is flipped before each data row is built. The first project row
				// therefore gets #F6F6F6, the second #E7E7E7, and so on.
				string color = "#E7E7E7";
				litKPI.Text = "";
				
			
				// Each record produces a client header row if the client changed, a category
				// header row if the category changed, and then one project row.
				while(dr.Read())
				{
					sclientname = dr["clientname"].ToString();
					// A client header spans all seven columns and shows the client name
					// HTML-encoded.
					if(sclientname != prviousclientname)
					{
						item = "<tr bgcolor='#d7dfe1' height=25><td colspan='7' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon><b>" + HttpUtility.HtmlEncode(dr["clientname"].ToString()) + "</b></td></tr>";
						prviousclientname = sclientname;
						sclientname = dr["clientname"].ToString();
						litKPI.Text = litKPI.Text + item;
					}
					
					// A non-empty category gets a header that reads "Category:" with the encoded
					// name, plus the six column captions. An empty category takes the else branch,
					// which has the same captions and a blank label cell.
					if(dr["category"].ToString() !="" )
					{
						scategory = dr["category"].ToString();
						// previouscategory is not reset when the client changes. A new client
						// whose first category text matches the last category of the previous
						// client therefore gets no category header row of its own.
						if(scategory != previouscategory)
						{
									
							item = "<tr bgcolor='#e4e4e4'><td width=45% colspan='1' style='BORDER-BOTTOM:1px outset'><b><font color=#3e3e3e>Category:&nbsp;" + HttpUtility.HtmlEncode(dr["Category"].ToString()) + "</b></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b># Tasks</b></font></td>\t<td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Completed Total</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Completed<br> On Time</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Completed Late</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Nearing<br> Due</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Past Due</b></font></td></tr>";
								previouscategory = scategory;
								scategory = dr["category"].ToString();
								litKPI.Text = litKPI.Text + item;

						}
					}
						else
					{
						// Once previouscategory is "", later consecutive rows with an empty
						// category add no further header rows.
						scategory = dr["category"].ToString();
						if(scategory != previouscategory)
						{
						
							item = "<tr bgcolor='#e4e4e4'><td width=45% colspan='1' style='BORDER-BOTTOM:1px outset'><b><font color=#3e3e3e>&nbsp;</b></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b># Tasks</b></font></td>\t<td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Completed Total</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Completed<br> On Time</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Completed Late</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Nearing<br> Due</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Past Due</b></font></td></tr>";
							previouscategory = scategory;
							scategory = dr["category"].ToString();
						litKPI.Text = litKPI.Text + item;

						}
					}
					// Counts the project rows rendered. Page_Load does nothing further with this
					// count.
					i = i + 1;
					if(color == "#E7E7E7")
					color = "#F6F6F6";
					else if(color== "#F6F6F6")
					color = "#E7E7E7";

					// A project name that is empty (including one IFNULL made '') gets a
					// placeholder row with an icon and a message, and its counts are not shown.
					if(dr["projectname"].ToString() =="")
					item = "<tr bgColor='" + color + "'>\t<td><img align='middle' src='graphics/tabs.gif'></td>\t<td colspan=5 >No Projects have been added for this Project Group</td>\t<td align='center'></td></tr>";
					else
					item = "<tr bgColor='" + color + "'>\t<td >" + HttpUtility.HtmlEncode(dr["projectname"].ToString()) +"</td>\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + dr["totaltasks"].ToString() + "</td>\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + dr["completedtasks"].ToString() + "</td>\t<td  align='center' style='BORDER-BOTTOM:0px outset'>" + dr["completedontime"].ToString() + "</td>";
					// After name, total, completed and on time, the cells follow the header
					// captions: Completed Late, Nearing Due, Past Due. A non-zero late or
					// nearing-due count is orange and bold.
					if(dr["late"].ToString() == "0")
						item = item + "\t<td align='center'><font color=Black>" + dr["late"].ToString() + "</td>";
					else
						item = item + "\t<td align='center'><font color=#ff6600><b>" + dr["late"].ToString() + "</td>";
					if(dr["nearingdue"].ToString() == "0")
						item = item + "\t<td align='center'><font color=Black>" + dr["nearingdue"].ToString() + "</td>";
					else
						item = item + "\t<td align='center'><font color=#ff6600><b>" + dr["nearingdue"].ToString() + "</td>";
					// Past due closes the row. A non-zero count is red and bold, matching the
					// style of the past-due label.
					if(dr["pastdue"].ToString() == "0")
						item = item + "\t<td align='center'><font color=black>" + dr["pastdue"].ToString() + "</td></tr>";
					else
						item = item + "\t<td align='center'><font color=red><b>" + dr["pastdue"].ToString() + "</td></tr>";
				
					// Text is rebuilt by concatenation for every record, so the literal ends up
					// holding all rows in the order they were read.
					litKPI.Text = litKPI.Text + item;
				}
				dr.Close(); 

				// The reader was closed first, since the connection cannot be closed while it
				// still serves an open reader.
				conn.Close();
				
				// Written after all the work above. It hides the banner table by its id, loading.
				Response.Write("<script>loading.style.display='none'</script>");

			} // end if not postback
			 
		}
		

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load and SelectedIndexChanged
		/// handlers are attached before the page raises any of those events.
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.lstClient.SelectedIndexChanged += new System.EventHandler(this.lstClient_SelectedIndexChanged);
			this.lstProject.SelectedIndexChanged += new System.EventHandler(this.lstProject_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		/// <summary>
		/// Runs on a postback when the client selection changes, after Page_Load has skipped its
		/// work. It repeats Page_Load's summary and breakdown for the newly selected client, but
		/// without the loading banner and without rebinding the list. It relies on the list items
		/// persisting between requests.
		/// </summary>
		private void lstClient_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string sqlstring;
			MySqlDataReader dr;

			clsDatabaseStuff objDatabase = new clsDatabaseStuff();
			
			// These labels are blanked first, so a failed read below leaves them empty instead of
			// showing the previous selection's figure. lblLate is not in this list and keeps its
			// old text until the sixth row sets it.
			lblTotalTasks.Text = "";
			lblCompleted.Text = "";
			lblOnTime.Text = "";
			lblNearingDue.Text = "";
			lblPastDue.Text = "";
			// Shows the text of the newly selected item, which may be "All" again.
			lblClientName.Text = lstClient.SelectedItem.Text;

			long clientID = 0;
			// Choosing "All" fails the parse and leaves 0, which is unused because the unfiltered
			// branch is taken. Choosing a client whose value is "17" gives 17, which goes into
			// every WHERE of the filtered queries.
			long.TryParse(lstClient.SelectedItem.Value, out clientID);
			
			//get tasks total,complete,nearingdue,pastdue,late, on time


			if(lstClient.SelectedItem.Text == "All")
				sqlstring = "SELECT   1, 'total', COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   UNION  SELECT    2,'complete', COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   WHERE      (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')  Union SELECT  3,'ontime',   COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   WHERE     (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')  and   workflow_request.deploymentdate >= completedate Union SELECT 4,'nearingdue',    COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   WHERE      (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) <= 0 and (workflow_request.Status <> '100' AND workflow_request.Status <> 'Complete') )   UNION SELECT  5,'pastdue',   COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID  WHERE     (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) > 0 and (workflow_request.Status <> '100' AND workflow_request.Status <> 'Complete') )  UNION SELECT  6,'late',   COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   WHERE     (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')   and workflow_request.deploymentdate < completedate ";
			else
				sqlstring = "SELECT   1, 'total', COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID  WHERE pm_project.ClientID =" + clientID + "  UNION  SELECT    2,'complete', COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   WHERE     (pm_project.ClientID = " + clientID + ") and  (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')  Union SELECT  3,'ontime',   COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   WHERE     (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')  and   (pm_project.ClientID = " + clientID + ") and workflow_request.deploymentdate >= completedate Union SELECT 4,'nearingdue',    COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   WHERE     (pm_project.ClientID = " + clientID + ") and (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) <= 0 and (workflow_request.Status <> '100' AND workflow_request.Status <> 'Complete') )   UNION SELECT  5,'pastdue',   COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID  WHERE     (pm_project.ClientID = " + clientID + ") and (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) > 0 and (workflow_request.Status <> '100' AND workflow_request.Status <> 'Complete') )  UNION SELECT  6,'late',   COUNT(workflow_request.RequestID) AS cnt FROM         workflow_request INNER JOIN  pm_project ON workflow_request.ProjectID = pm_project.ProjectID   WHERE     (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')  and   (pm_project.ClientID = " + clientID + ") and workflow_request.deploymentdate < completedate ";
			// Same six-part UNION as in Page_Load. In the per-client version, every SELECT is
			// restricted by pm_project.ClientID.
			dr = objDatabase.FillDataReader(sqlstring);
			try
			{
				// Rows are again assigned to labels by position, and each read is guarded
				// separately, so a missing row only skips its own label.
				dr.Read();
				lblTotalTasks.Text = dr["cnt"].ToString();
			}catch(Exception err){ }
			try
			{
				dr.Read();
				lblCompleted.Text = dr["cnt"].ToString();
			}catch(Exception err){ }
			try
			{
				dr.Read();
				lblOnTime.Text= dr["cnt"].ToString(); 
			}catch(Exception err){ }
			try
			{
				dr.Read();
				lblNearingDue.Text = dr["cnt"].ToString();
			}catch(Exception err){ }
			try
			{
				dr.Read();
				// Zero shows as plain black. Any other past-due count shows red and bold.
				if(dr["cnt"].ToString() == "0")
				{
					lblPastDue .ForeColor = System.Drawing.Color.Black;
					lblPastDue.Font.Bold = false;
					lblPastDue .Text  =dr["cnt"].ToString();
				}else{
					lblPastDue .ForeColor = System.Drawing.Color.Red;
					lblPastDue.Font.Bold = true;
					lblPastDue .Text  =dr["cnt"].ToString();
				}
			}catch(Exception err){ }
			try
			{
				dr.Read();
				// The late label follows the same zero / non-zero rule as past due.
				if(dr["cnt"].ToString() == "0")
				{
					lblLate.ForeColor = System.Drawing.Color.Black;
					lblLate.Font.Bold = false;
					lblLate.Text = dr["cnt"].ToString();
				}else{
					lblLate.ForeColor = System.Drawing.Color.Red;
					lblLate.Font.Bold = true;
					lblLate.Text = dr["cnt"].ToString();
				}
			}catch(Exception err){ }

				
			// Closed before the breakdown opens its own connection.
			dr.Close();
					
				
				// ** report for OPX tasks
				string connStr = "Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD;Connection Reset=true";
				// A new connection is opened on each postback, and the temporary tables are
				// created on it below. Every later statement must stay on this cmd for those
				// tables to be visible.
				MySqlConnection conn = new MySqlConnection(connStr);
				MySqlCommand cmd = new MySqlCommand();  

				cmd.Connection = conn;
				conn.Open();
				
				// Main result table: one row per project, with every count defaulting to 0.
				sqlstring="CREATE TEMPORARY TABLE tmpOPXMetrics (     ClientName VARCHAR(50) NOT NULL     ,Category VARCHAR(50) NOT NULL     , Projectname VARCHAR(50) NOT NULL     , TotalTasks  INT UNSIGNED NOT NULL DEFAULT 0     , CompletedTasks INT UNSIGNED NOT NULL DEFAULT 0, CompletedOnTime INT UNSIGNED NOT NULL DEFAULT 0, NearingDue INT UNSIGNED NOT NULL DEFAULT 0, PastDue INT UNSIGNED NOT NULL DEFAULT 0, Late INT UNSIGNED NOT NULL DEFAULT 0, ProjectID INT NOT NULL);";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				
				// Scratch table, refilled for each metric and copied into the main table by
				// ProjectID.
				sqlstring="CREATE TEMPORARY TABLE tmpOPXMetrics2 (  Category VARCHAR(50) NOT NULL, Projectname VARCHAR(50) NOT NULL, TotalTasks  INT UNSIGNED NOT NULL DEFAULT 0, CompletedTasks INT UNSIGNED NOT NULL DEFAULT 0, CompletedOnTime INT UNSIGNED NOT NULL DEFAULT 0, NearingDue INT UNSIGNED NOT NULL DEFAULT 0, PastDue INT UNSIGNED NOT NULL DEFAULT 0 , Late INT UNSIGNED NOT NULL DEFAULT 0, ProjectID INT NOT NULL );";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();

				// Creates the only rows that will be rendered. A client whose projects have no
				// workflow requests gets no rows here, and ends up with the "No Tasks" message
				// below.
				if(lstClient.SelectedItem.Text =="All")
					sqlstring="insert into tmpOPXMetrics(ClientName,Category,ProjectName,TotalTasks,ProjectID) SELECT   IfNULL(ClientName, '') AS ClientName,  IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID left JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID  GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				else
					sqlstring="insert into tmpOPXMetrics(ClientName,Category,ProjectName,TotalTasks,ProjectID) SELECT   ClientName,  IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID left JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID WHERE     (pm_client.ClientID = " + clientID + ") GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();

				// Completed pass: requests with Status '100' or 'Complete', counted per project.
				if(lstClient.SelectedItem.Text =="All")
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,CompletedTasks,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Cnt, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID left JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID WHERE    ((workflow_request.Status = '100' OR workflow_request.Status = 'Complete') ) GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID, pm_client.ClientID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				else
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,CompletedTasks,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Cnt, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID left JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID WHERE     (pm_client.ClientID = " + clientID + ") AND ((workflow_request.Status = '100' OR workflow_request.Status = 'Complete') ) GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID, pm_client.ClientID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				// Matches on ProjectID; projects without a completed task keep 0.
				sqlstring="update tmpOPXMetrics A,tmpOPXMetrics2 B  set A.CompletedTasks = B.completedtasks where A.ProjectID=B.ProjectID  ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				// Clears the completed rows so they cannot supply a 0 to the next pass's
				// multi-table update.
				sqlstring="delete from tmpOPXMetrics2";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();			

				// Nearing-due pass: open requests due today or within the next 27 days, using the
				// same DATEDIFF window as in Page_Load.
				if(lstClient.SelectedItem.Text == "All")
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,Nearingdue,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID left JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID WHERE     (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) <= 0 and (workflow_request.Status <> '100' AND workflow_request.Status <> 'Complete') ) GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				else
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,Nearingdue,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID left JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID WHERE     (pm_client.ClientID = " + clientID + ") and (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) <= 0 and (workflow_request.Status <> '100' AND workflow_request.Status <> 'Complete') ) GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				// Projects with no nearing-due rows keep the default of 0.
				sqlstring="update tmpOPXMetrics A,tmpOPXMetrics2 B  set A.NearingDue = B.NearingDue where A.ProjectID=B.ProjectID  ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				// Cleared again before the past-due pass.
				sqlstring="delete from tmpOPXMetrics2";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();		
	
				// Past-due pass: open requests whose deployment date has already passed (DATEDIFF
				// above 0).
				if(lstClient.SelectedItem.Text == "All")
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,pastdue,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID left JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID WHERE  (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) > 0 and (workflow_request.Status <> '100' AND workflow_request.Status <> 'Complete') ) GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				else
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,pastdue,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID left JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID WHERE     (pm_client.ClientID = " + clientID + ") and (DateDiff(now(),workflow_request.deploymentdate) > -28 and    DateDiff(now(),workflow_request.deploymentdate) > 0 and (workflow_request.Status <> '100' AND workflow_request.Status <> 'Complete') ) GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				// Copies the past-due counts into the main table by ProjectID.
				sqlstring="update tmpOPXMetrics A,tmpOPXMetrics2 B  set A.pastdue = B.pastdue where A.ProjectID=B.ProjectID  ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				sqlstring="delete from tmpOPXMetrics2";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();		

				// On-time pass: complete requests with deploymentdate on or after completedate. A
				// NULL date leaves the request out of both this pass and the late pass.
				if(lstClient.SelectedItem.Text == "All")
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,completedontime,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID leFT JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID  WHERE   (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')  and  workflow_request.deploymentdate >= completedate GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				else
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,completedontime,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID leFT JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID  WHERE   (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')  and   (pm_client.ClientID = " + clientID + ") and workflow_request.deploymentdate >= completedate GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				// Copies on-time counts. The scratch table is then emptied for the late pass.
				sqlstring="update tmpOPXMetrics A,tmpOPXMetrics2 B  set A.completedontime = B.completedontime where A.ProjectID=B.ProjectID  ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				sqlstring="delete from tmpOPXMetrics2";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();		

				// Late pass: complete requests with deploymentdate earlier than completedate.
				if(lstClient.SelectedItem.Text == "All")
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,late,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID leFT JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID  WHERE   (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')   and workflow_request.deploymentdate < completedate GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				else
					sqlstring="insert into tmpOPXMetrics2(Category,ProjectName,late,ProjectID) SELECT     IfNULL(pm_project.Category, '') AS Category, IfNULL(pm_project.ProjectName, '') AS projectname, COUNT(workflow_request.RequestID) AS Expr1, pm_project.ProjectID FROM         workflow_request INNER JOIN                       pm_project ON workflow_request.ProjectID = pm_project.ProjectID leFT JOIN                       pm_client ON pm_project.ClientID = pm_client.ClientID  WHERE   (workflow_request.Status = '100' OR workflow_request.Status = 'Complete')  and   (pm_client.ClientID = " + clientID + ") and workflow_request.deploymentdate < completedate GROUP BY IfNULL(pm_project.Category, ''), IfNULL(pm_project.ProjectName, ''), pm_client.ClientName, pm_project.Category, pm_project.ProjectName,                        pm_project.ProjectID ORDER BY pm_client.ClientName, pm_project.Category, pm_project.ProjectName, pm_project.ProjectID ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				// The final copy. The scratch table is not read again after this.
				sqlstring="update tmpOPXMetrics A,tmpOPXMetrics2 B  set A.late = B.late where A.ProjectID=B.ProjectID  ";
				cmd.CommandText = sqlstring; 
				cmd.ExecuteNonQuery();
				
				// Returned in the order the server supplies, with no ORDER BY. The client and
				// category header logic expects related rows to arrive next to each other.
				sqlstring = "select clientname,category,projectname,totaltasks,completedtasks,completedontime,nearingdue,pastdue,late from tmpOPXMetrics";

				cmd.CommandText = sqlstring; 
				dr = cmd.ExecuteReader();
			
				string sclientname = "";
				string prviousclientname = "nothing";
				string scategory = "";
				string previouscategory = "nothing";
				
				// Used only for the message row appended when no project rows were read.
				string html = "";
				string item = "";
				// Counts the project rows rendered. Here it decides whether the "No Tasks" message
				// is needed.
				int i = 0;
				string color = "#E7E7E7";
				litKPI.Text = "";
				
			
				// Same rendering loop as in Page_Load: an optional client header, an optional
				// category header, then one shaded project row.
				while(dr.Read())
				{
					sclientname = dr["clientname"].ToString();
					// The client header is emitted on any change of client text, including a
					// change to or from an empty name.
					if(sclientname != prviousclientname)
					{
						item = "<tr bgcolor='#d7dfe1' height=25><td colspan='7' width='55%' style='BORDER-BOTTOM:1px outset'><font color=maroon><b>" + HttpUtility.HtmlEncode(dr["clientname"].ToString()) + "</b></td></tr>";
						prviousclientname = sclientname;
						sclientname = dr["clientname"].ToString();
						litKPI.Text = litKPI.Text + item;
					}
					
					// Whether the header shows a "Category:" label or a blank cell depends on
					// whether the category is empty.
					if(dr["category"].ToString() !="" )
					{
						scategory = dr["category"].ToString();
						if(scategory != previouscategory)
						{
									
							item = "<tr bgcolor='#e4e4e4'><td width=45% colspan='1' style='BORDER-BOTTOM:1px outset'><b><font color=#3e3e3e>Category:&nbsp;" + HttpUtility.HtmlEncode(dr["Category"].ToString()) + "</b></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b># Tasks</b></font></td>\t<td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Completed Total</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Completed<br> On Time</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Completed Late</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Nearing<br> Due</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Past Due</b></font></td></tr>";
							previouscategory = scategory;
							scategory = dr["category"].ToString();
							litKPI.Text = litKPI.Text + item;

						}
					}
					else
					{
						// For empty categories, a header is added only when the previous row's
						// category was not also empty.
						scategory = dr["category"].ToString();
						if(scategory != previouscategory)
						{
						
							item = "<tr bgcolor='#e4e4e4'><td width=45% colspan='1' style='BORDER-BOTTOM:1px outset'><b><font color=#3e3e3e>&nbsp;</b></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b># Tasks</b></font></td>\t<td style='BORDER-BOTTOM:1px outset' align='center' width='10%' valign='center'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Completed Total</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Completed<br> On Time</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Completed Late</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Nearing<br> Due</b></font></td><td style='BORDER-BOTTOM:1px outset' align='center' width='10%'><font style='FONT-SIZE: 11px; COLOR: #3e3e3e; FONT-FAMILY: arial'><b>Past Due</b></font></td></tr>";
							previouscategory = scategory;
							scategory = dr["category"].ToString();
							litKPI.Text = litKPI.Text + item;

						}
					}
					i = i + 1;
					// The shade flips before the row is built, so shading restarts at #F6F6F6 on
					// every rebuild.
					if(color == "#E7E7E7")
					color = "#F6F6F6";
					else if(color== "#F6F6F6")
					color = "#E7E7E7";

					// A project whose name is empty gets the placeholder row instead of counts.
					if(dr["projectname"].ToString() =="")
					item = "<tr bgColor='" + color + "'>\t<td><img align='middle' src='graphics/tabs.gif'></td>\t<td colspan=5 >No Projects have been added for this Project Group</td>\t<td align='center'></td></tr>";
					else
					item = "<tr bgColor='" + color + "'>\t<td >" + HttpUtility.HtmlEncode(dr["projectname"].ToString()) +"</td>\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + dr["totaltasks"].ToString() + "</td>\t<td  align='middle' style='BORDER-BOTTOM:0px outset'>" + dr["completedtasks"].ToString() + "</td>\t<td  align='center' style='BORDER-BOTTOM:0px outset'>" + dr["completedontime"].ToString() + "</td>";
					
					// Late, nearing due and past due follow the total, completed and on-time
					// cells, in the same order as the header captions.
					if(dr["late"].ToString() == "0")
						item = item + "\t<td align='center'><font color=Black>" + dr["late"].ToString() + "</td>";
					else
						item = item + "\t<td align='center'><font color=#ff6600><b>" + dr["late"].ToString() + "</td>";
					if(dr["nearingdue"].ToString() == "0")
						item = item + "\t<td align='center'><font color=Black>" + dr["nearingdue"].ToString() + "</td>";
					else
						item = item + "\t<td align='center'><font color=#ff6600><b>" + dr["nearingdue"].ToString() + "</td>";
					if(dr["pastdue"].ToString() == "0")
						item = item + "\t<td align='center'><font color=black>" + dr["pastdue"].ToString() + "</td></tr>";
					else
						item = item + "\t<td align='center'><font color=red><b>" + dr["pastdue"].ToString() + "</td></tr>";
				
					// Appends the finished row. litKPI was reset to "" before the loop, so nothing
					// from the first-load render remains.
					litKPI.Text = litKPI.Text + item;
				}
				dr.Close(); 
				conn.Close();
				// i stays 0 only when tmpOPXMetrics had no rows, for example when the selected
				// client has projects but no workflow requests, since the first insert joins
				// requests to projects.
				if(i == 0)
				{
				// The message cell spans seven columns, and one more empty cell follows it.
				html = "<tr bgColor='#f6f6f6'>\t\t<td colspan=7 align=left >No Tasks have been added for this Project Group</td>\t<td align='center'></td></tr>";
					litKPI.Text = litKPI.Text + html;
				}

				
				
		}

		private void lstProject_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}
		#endregion
	}
}
