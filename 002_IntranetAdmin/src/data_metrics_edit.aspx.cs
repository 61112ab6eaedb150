/*
 * Edits one row of data_metrics over a flow of several pages that share state through Session. On
 * first load it either reads the row by ID and copies its text, type, value and connection fields
 * into Session keys, or, when it returns with fn=next, refills the form from those keys instead.
 * Both next buttons save the form to Session and redirect to metrics_addRT.aspx with fn=edit. Save
 * builds one UPDATE from the form and Session values, clears the keys and returns to metrics.aspx.
 * Cancel clears the same keys without writing.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace IntranetAdmin
{
	public class data_metrics_edit : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtDesc;
		protected System.Web.UI.WebControls.TextBox txtGroup;
		protected System.Web.UI.WebControls.DropDownList lstMetricType;
		protected System.Web.UI.WebControls.TextBox txtMetricValue;
		protected System.Web.UI.WebControls.CheckBox chkActive;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.Button cmdNext;
		protected System.Web.UI.WebControls.LinkButton lnkNext;
	
	

		private void Page_Load(object sender, System.EventArgs e)
		{
			
			// The form is filled only on the first request, so values typed before a postback are
			// kept.
			if(!Page.IsPostBack)
			{
				// With fn=next the values come from the Session keys set earlier in the flow, not
				// from the database.
				if(Request["fn"]=="next")
				{
					txtDesc.Text = Session["name" ].ToString();
					txtGroup.Text = Session["grp" ].ToString();
					txtMetricValue.Text = "DBValue Selected";
					// Save writes the type as "(" + text + ")", so the parentheses are stripped
					// before the list value is matched. If no item has that value, FindByValue
					// returns null and this line throws.
					lstMetricType.Items.FindByValue(Session["type" ].ToString().Replace("(","").Replace(")","")).Selected = true;
					// Compares with "True" because a stored bool gives "True" or "False" from
					// ToString.
					if(Session["Active"].ToString()=="True")
						chkActive.Checked = true;
					else
						chkActive.Checked = false;

				}
				else
				{

				clsDatabaseStuff db = new clsDatabaseStuff();
				MySql.Data.MySqlClient.MySqlDataReader dr;
				string sql = "";

				// The ID is passed through EscapeSql and quoted as a string literal.
				sql = "SELECT MetricID, MetricDesc, MetricGroup, MetricType, MetricValue, Active,ConnString,ServerName,UserID,Password,DBName,DBType FROM data_metrics WHERE MetricID = '" + EscapeSql(Request["ID"]) + "'";
			
				dr = db.FillDataReader(sql);
			
				// The result of Read is not checked, so an ID with no row makes the column reads
				// below fail.
				dr.Read();
				txtDesc.Text = dr["MetricDesc"].ToString();
				txtGroup.Text = dr["MetricGroup"].ToString();
				// A value that starts with lowercase "select" is a stored query: the box shows the
				// placeholder and only Session holds the text. Both branches store the raw value
				// in MetricValueQuery, which save writes back unless a new value is typed.
				if(dr["MetricValue"].ToString().StartsWith("select")) {
				txtMetricValue.Text = "DBValue Selected";
				Session["MetricValueQuery"] = dr["MetricValue"].ToString();
				}
				else
				{
					txtMetricValue.Text = dr["MetricValue"].ToString();
					Session["MetricValueQuery"] = dr["MetricValue"].ToString();
				}
				if(dr["Active"].ToString()=="Y")
					chkActive.Checked = true;
				else
					chkActive.Checked = false;
			
				// These keys carry the row to the other steps and to save. Save takes the
				// connection fields from Session, not from the form.
				Session["name"] = this.txtDesc.Text;
				Session["grp"]= this.txtGroup.Text;
				Session["type"]=dr["MetricType"].ToString();
				lstMetricType.Items.FindByValue(Session["type" ].ToString().Replace("(","").Replace(")","")).Selected = true;
				Session["dbtype"] = dr["DBType"].ToString();
				Session["svrname"] = dr["ServerName"].ToString();
				Session["dbname"] =dr["DBName"].ToString();

				Session["uid"] = dr["UserID"].ToString();
				Session["pwd"] = dr["Password"].ToString();
				Session["connstring"] =dr["ConnString"].ToString();
				dr.Close();
				}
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
			this.cmdNext.Click += new System.EventHandler(this.cmdNext_Click);
			this.lnkNext.Click += new System.EventHandler(this.lnkNext_Click);
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Clears the same keys as a successful save. MetricValueQuery and active are left as they
		/// are.
		/// </summary>
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Session["name"] = "";
			Session["grp"] = "";
			Session["type"] = "";
			
			Session["dbtype"] ="";
			Session["svrname"] = "";
			Session["dbname"] ="";
			Session["uid"] = "";
			Session["pwd"] = "";
			Session["connstring"] ="";
			Response.Redirect("metrics.aspx?userid=" +Request["UserID"]);
		}

		/// <summary>
		/// Stores the form so that the fn=next branch of Page_Load can refill it. The id is passed
		/// on so the next step edits the same metric.
		/// </summary>
		private void lnkNext_Click(object sender, System.EventArgs e)
		{
			Session["name"] = this.txtDesc.Text ;
			Session["grp"]= this.txtGroup.Text ;
			Session["type"]= this.lstMetricType.SelectedItem.Text ;
			Session["active"] = this.chkActive.Checked;
			Response.Redirect("metrics_addRT.aspx?userid=" +Request["UserID"] +"&fn=edit&id=" + Request["id"]);
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string strContainsQuote = "" + '"';
			string strSQL="";
			clsDatabaseStuff db = new clsDatabaseStuff(); 
			string Active ="";
			
			if(this.chkActive.Checked)
				Active = "Y";
			else
				Active = "N";
	
			string mstrQuery="";
			// With qid the value becomes a query that reads another metric's value. For example,
			// qid=7 gives "select metricvalue from data_metrics where metricid= '7'".
			if(Request["qid"]!=null)
			{
				mstrQuery = "select metricvalue from data_metrics where metricid= '"+ EscapeSql(Request["qid"]) + "'";
				Session["MetricValueQuery"] = mstrQuery;
			}
			else
				if(Session["MetricValueQuery"].ToString()=="" && Session["MetricValueQuery"].ToString()!=txtMetricValue.Text)
					Session["MetricValueQuery"] = this.txtMetricValue.Text;

			// A typed value replaces the stored one unless the box still shows the placeholder,
			// which keeps the stored query.
			if(Session["MetricValueQuery"].ToString()!=txtMetricValue.Text && txtMetricValue.Text!="DBValue Selected")
				Session["MetricValueQuery"] = this.txtMetricValue.Text;

			// Group and description only have their single quotes doubled, while the other values
			// go through EscapeSql. In the connection string, server name and database name,
			// backslashes become "~" first.
			strSQL = "UPDATE data_metrics SET MetricGroup='" + 
				txtGroup.Text.Replace("'", "''") +
				"',MetricDesc='" + 
				txtDesc.Text.Replace("'", "''") +
				"',MetricValue='" + 
				EscapeSql(Session["MetricValueQuery"]) +
				"',MetricType='(" + 
				lstMetricType.SelectedItem.Text +
				")',ConnString='" + EscapeSql(Session["connstring"].ToString().Replace("\\", "~")) +
				"',ServerName='" + EscapeSql(Session["svrname"].ToString().Replace("\\", "~")) +
				"',UserID='" + EscapeSql(Session["uid"]) +
				"',Password='" + EscapeSql(Session["pwd"]) +
				"',DBName='" + EscapeSql(Session["dbname"].ToString().Replace("\\", "~")) +
				"',DBType='" + EscapeSql(Session["dbtype"]) +
				"',Active='" + Active +
				"' WHERE MetricID = '" + EscapeSql(Request["ID"]) + "'";

			// The error is rethrown, so the keys are not cleared and no redirect happens.
			try
			{
				db.ExecuteSQL( strSQL );
			}
			catch (Exception ee)
			{
				string x="";
				x=ee.Message;
				throw;
			}
		

			Session["name"] = "";
			Session["grp"] = "";
			Session["type"] = "";
			
			Session["dbtype"] ="";
			Session["svrname"] = "";
			Session["dbname"] ="";
			Session["uid"] = "";
			Session["pwd"] = "";
			Session["connstring"] ="";
			


			Response.Redirect("metrics.aspx?fn=updated&UserID=" +Request["UserID"]);

		}

		/// <summary>
		/// Same steps as lnkNext_Click.
		/// </summary>
		private void cmdNext_Click(object sender, System.EventArgs e)
		{
			Session["name"] = this.txtDesc.Text ;
			Session["grp"]= this.txtGroup.Text ;
			Session["type"]= this.lstMetricType.SelectedItem.Text ;
			Session["active"] = this.chkActive.Checked;
			Response.Redirect("metrics_addRT.aspx?userid=" +Request["UserID"] +"&fn=edit&id=" + Request["id"]);
		}

		/// <summary>
		/// Convert.ToString turns null into "". Backslashes and single quotes are doubled, so O'B\x
		/// becomes O''B\\x.
		/// </summary>
		private static string EscapeSql(object value)
		{
			return Convert.ToString(value).Replace("\\", "\\\\").Replace("'", "''");
		}
	}
} 
