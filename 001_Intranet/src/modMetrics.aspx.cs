using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using MySql.Data;

namespace Intranet
{
	/// <summary>
	/// Summary description for modMetrics.
	/// </summary>
	public class modMetrics : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Literal litKPI;

		/// <summary>
		/// Doubles backslashes and single quotes for use inside a single-quoted MySQL literal, so
		/// O'Brien becomes O''Brien. Null stays null and joins the query as an empty string.
		/// </summary>
		private static string SqlText(string value)
		{
			if (value == null)
				return null;
			return value.Replace("\\", "\\\\").Replace("'", "''");
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				// Flushed before any query so the banner shows while metrics load. The script
				// written at the end hides it by its id, loading.
				Response.Write("<table style='position:absolute' id=loading border=0 align=center height=100% width=100%><tr><td align=center><font face=verdana size=3 color=green>Metrics Loading...<br><img src='graphics/pleasewait2.gif' width='82' height='10' border='0' alt=''></font></td></tr></table>");	
				Response.Flush();

				int i;
				for (i=0 ;i <= 100 ;i++)
				{
					Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");	
					Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");	
					Response.Flush();
				}

				string qry;
				MySql.Data.MySqlClient.MySqlDataReader dr;
				clsDatabaseStuff oDB=new clsDatabaseStuff();

				// Any row for this user with PortalID 11 makes the user an admin.
				qry = "SELECT UserID FROM admin_security WHERE UserID='" + SqlText(Request["UserID"]) + "' AND PortalID = 11";

				dr = oDB.FillDataReader(qry);
				string isAdmin="";
				if (dr.Read())
					isAdmin="Y";
				else
					isAdmin="N";

				dr.Close();

				// Admins see every metric that has a type. Others see unrestricted metrics and
				// restricted ones granted to them, minus their exclusions. Both lists are ordered
				// by group, which the header logic below needs.
				if (isAdmin=="Y")
					qry="SELECT data_metrics.MetricID, MetricDesc, MetricGroup,MetricType,MetricValue,ConnString FROM data_metrics where metrictype is not null ORDER By MetricGroup,MetricDesc";
				else
					qry="select data_metrics.MetricID,data_metrics.MetricGroup,data_metrics.MetricDesc,MetricType,MetricValue,ConnString from   data_metrics LEFT JOIN user_metrics_exclude ON user_metrics_exclude.MetricID=data_metrics.MetricID and user_metrics_exclude.UserID='" + SqlText(Request["UserID"])  + "' WHERE   metrictype is not null and (restricted='N' OR (Restricted='Y' AND data_metrics.MetricID IN(SELECT MetricID FROM     user_metrics_access WHERE user_metrics_access.UserID LIKE '" + SqlText(Request["UserID"]) + "'))) and data_metrics.MetricID NOT IN(SELECT MetricID FROM user_metrics_exclude WHERE user_metrics_exclude.UserID LIKE '" + SqlText(Request["UserID"]) + "') ORDER By MetricGroup,MetricDesc";


				dr = oDB.FillDataReader(qry);

				string currgroup="";
				// Starts as a value no group should have, so the first row always opens a group
				// header.
				string prevgroup="nothing";
				string myrows="";
				string rowcolor="#E7E7E7";
				string mymetricvalue="";
				while (dr.Read()) 
				{ 
					currgroup=dr["MetricGroup"].ToString();
					if (currgroup != prevgroup)
					{
						myrows="<tr height=20 bgColor='#e0e7fb'><td  style='BORDER-TOP: white 1px solid; BORDER-LEFT: medium none; BORDER-BOTTOM: 1px solid silver' class=border2 align='left'  colSpan='5'>&nbsp;<font face=verdana size=1><b> " + dr["MetricGroup"].ToString() + "</b></td></tr>";
						prevgroup=currgroup;
						currgroup=dr["MetricGroup"].ToString();
						litKPI.Text = litKPI.Text + myrows;
					}

					rowcolor="#f6f6f6";


					// Only a lower-case "select" prefix counts. The query runs over OLE DB, and
					// the stored connection string writes backslashes as ~. Its result needs a
					// MetricValue column, and only the first row is read. Any failure, including
					// no row, shows DB Error.
					if (dr["MetricValue"].ToString().StartsWith("select"))
					{
						//metric value read from an external database
						OleDbConnection cnn = new OleDbConnection();
						OleDbCommand cmd = new OleDbCommand();
						string conn4=dr["ConnString"].ToString().Replace("~","\\");
						cnn.ConnectionString=conn4;
						try
						{
							cnn.Open();
							cmd.Connection = cnn;
							cmd.CommandText=dr["MetricValue"].ToString();
							OleDbDataReader dr2 = cmd.ExecuteReader(CommandBehavior.CloseConnection);
							dr2.Read();
							mymetricvalue=dr2["MetricValue"].ToString();
							dr2.Close();
							cnn.Close();
						}
						catch (Exception)
						{
							mymetricvalue="<FONT COLOR=RED>DB Error!</FONT>";
						}
					}
					else
						mymetricvalue=dr["MetricValue"].ToString();

					myrows="<tr bgcolor=" + rowcolor + "><td width=10 style='BORDER-TOP:white 1px solid; BORDER-BOTTOM:1px solid silver'>&nbsp;</td><td width=200 valign=middle style='BORDER-TOP:white 1px solid; BORDER-BOTTOM:1px solid silver'><font class=TableContent>" + dr["MetricDesc"].ToString() + "</font></td><td width=200 valign=middle style='BORDER-TOP:white 1px solid; BORDER-BOTTOM:1px solid silver'><font class=TableContent>" + dr["MetricType"].ToString() + "</font></td><td colspan=2 align=right valign=middle style='BORDER-TOP:white 1px solid; BORDER-BOTTOM:1px solid silver'><font class=TableContent>" + mymetricvalue + "&nbsp;</font></td></tr>";

					litKPI.Text = litKPI.Text + myrows;
				}
				dr.Close();
	
						
				Response.Write("<script>loading.style.display='none'</script>");	
			}
		}

		#region Web Form Designer generated code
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
		}
		#endregion
	}
}
