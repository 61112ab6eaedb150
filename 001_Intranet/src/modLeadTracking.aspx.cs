/*
 * Shows the lead contacts whose UserID matches the request's UserID in a grid, with status, owner
 * and date filters. Page_Load first runs a delete when the request asks for one. On the first
 * request it fills the filter lists, the date defaults and the grid. cmdGo_Click builds an extra
 * WHERE clause and keeps it in ViewState["SQLWhere"], so dg_SortClick can re-sort the filtered
 * rows on a later postback. SetItem runs as each grid row is bound and attaches up to five recent
 * notes as a hover tooltip.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using ChartDirector;


namespace Intranet
{
	/// <summary>
	/// Summary description for modLeadTracking.
	/// </summary>
	public class modLeadTracking : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.Literal litDate_begin,litDate_end;
		protected System.Web.UI.WebControls.DropDownList lstOwner;
		protected System.Web.UI.WebControls.Button cmdGo;
		protected System.Web.UI.WebControls.DropDownList lstClient;
		protected System.Web.UI.HtmlControls.HtmlForm frm;
		/// <summary>
		/// Rebuilt on every cmdGo_Click. The page object does not outlive a request, so the clause
		/// is carried to later sorts through ViewState["SQLWhere"] rather than through this field.
		/// </summary>
		public string SQLWhere = "";
		protected System.Web.UI.WebControls.DropDownList lstStatus;
		protected System.Web.UI.WebControls.Literal litForms;

		/// <summary>
		/// Returns null for null; otherwise doubles each backslash and then each single quote, so
		/// O'Brien becomes O''Brien and a\b becomes a\\b before being placed inside a quoted SQL
		/// literal.
		/// </summary>
		private static string SqlText(string value)
		{
			if (value == null)
				return null;
			return value.Replace("\\", "\\\\").Replace("'", "''");
		}
	
		private void Page_Load(object sender, System.EventArgs e)
		{
				string qry;
				
				litForms.Text="";

				clsDatabaseStuff oDB = new clsDatabaseStuff();
				string userid=SqlText(Request["UserID"]);

				// Runs on any request with fn=delete, before the postback branch, so a grid bound
				// later in the same request no longer contains the deleted contact. UserID goes in
				// as a parameter here, so it is passed unescaped.
				if (Request["fn"]!=null)
				{
					if (Request["fn"]=="delete")
					{
						qry="delete from leadstracking_contacts where contactid='" + SqlText(Request["ID"]) + "' and UserID = @UserID";
						oDB.ExecuteSQL(qry, new MySql.Data.MySqlClient.MySqlParameter("@UserID", Request["UserID"]));
					}
				}


			   // Lists, dates and grid are loaded from the database only on the first request; on
			   // postbacks the controls keep their items through view state and only the date
			   // scripts are rebuilt.
			   if (!IsPostBack) 
			   {
				 
					qry="select distinct status  from leadstracking_contacts where  status is not null and UserID = '" + userid + "'";
					MySql.Data.MySqlClient.MySqlDataReader dr = oDB.FillDataReader(qry);

					lstStatus.DataSource = dr;
					lstStatus.DataTextField = "status";
					lstStatus.DataValueField="status";
					lstStatus.DataBind();
					dr.Close();
				    // Inserted after binding so "All" is the first item and the default selection;
				    // cmdGo_Click compares against this exact text.
				    lstStatus.Items.Insert(0,"All");

					qry="select distinct concat(fname,' ',lname) as name from user_info   where fname <> ' Adminstrator'";
					dr = oDB.FillDataReader(qry);

					lstOwner.DataSource = dr;
					lstOwner.DataTextField = "name";
					lstOwner.DataValueField="name";
					lstOwner.DataBind();
					dr.Close();
					lstOwner.Items.Insert(0,"All");

					qry="select min(lastactivitydate) as minstart,max(lastactivitydate) as maxstart from leadstracking_contacts where lastactivitydate <> '0000-00-00 00:00:00' and UserID = '" + userid + "'";
					dr=oDB.FillDataReader(qry);
					// MIN/MAX without GROUP BY always yields one row, even when nothing matches;
					// the values are then DBNull, the conversion throws, and the fallback dates
					// are used.
					dr.Read();
		
					string minstart="";
					string maxstart="";

					try
					{
						DateTime date_minstart=Convert.ToDateTime(dr["minstart"]);
						// Built as month-day-year without zero padding, e.g. 5 March 2009 gives
						// "3-5-2009".
						minstart=date_minstart.Month.ToString() + "-" + date_minstart.Day.ToString() + "-" + date_minstart.Year.ToString();
					}
					catch (Exception)
					{
						minstart= "01-01-2000";
					}

					try
					{
						DateTime date_maxstart=Convert.ToDateTime(dr["maxstart"]);
						maxstart=date_maxstart.Month.ToString() + "-" + date_maxstart.Day.ToString() + "-" + date_maxstart.Year.ToString();
					}
					catch (Exception)
					{
						maxstart= "01-01-2010";
					}
						
					dr.Close();

					// The literal holds a script call that draws the date picker with the computed
					// default.
					litDate_begin.Text="DateInput('date_begin', true, 'MM-DD-YYYY','" + minstart + "')";
					litDate_end.Text="DateInput('date_end', true, 'MM-DD-YYYY','" + maxstart + "')";
	
					qry="SELECT UserID,ContactID,Company,Title,Status,concat(fname,' ',lname) as name,FName,LNAme,Address,Owner,LastActivityDate,City,State,Zip,Phone,Fax,Mobile,Email,Notes FROM leadstracking_contacts WHERE UserID = '" + userid + "' ORDER By lastactivitydate desc,FName,LName";
					dr=oDB.FillDataReader(qry);
					dg.DataSource = dr;
					dg.DataBind();
					dr.Close();
				}
			    else
				{
					// Echoes the posted dates back into the picker script, encoded for a
					// JavaScript string, so the user's chosen range survives the postback.
					litDate_begin.Text="DateInput('date_begin', true, 'MM-DD-YYYY','" + HttpUtility.JavaScriptStringEncode(Request["date_begin"]) + "')";
					litDate_end.Text="DateInput('date_end', true, 'MM-DD-YYYY','" + HttpUtility.JavaScriptStringEncode(Request["date_end"]) + "')";
				}
		}

		/// <summary>
		/// Direction is one value shared by all columns. The first click finds ViewState["Sort"]
		/// null, ToString throws, and the catch sorts ASC. After that it alternates: "ASC" leads to
		/// DESC, and "DESC" leads to ASC. Without a prior Go, ViewState["SQLWhere"] is null and
		/// concatenates as empty, so sorting is unfiltered.
		/// </summary>
		public void dg_SortClick ( Object sender
			, DataGridSortCommandEventArgs e )
		{
			string qry;
			clsDatabaseStuff oDB=new clsDatabaseStuff();
			MySql.Data.MySqlClient.MySqlDataReader dr;
     		string userid=SqlText(Request["UserID"]);

			try
			{
				if (ViewState["Sort"].ToString() == "DESC")
				{
					qry="SELECT UserID,ContactID,concat(fname,' ',lname) as name,FName,LNAme,Company,Title,Status,Address,LastActivityDate,Owner,City,State,Zip,Phone,Fax,Mobile,Email,Notes FROM leadstracking_contacts WHERE UserID = '" + userid  + "' " + ViewState["SQLWhere"] + " ORDER BY " + e.SortExpression + " ASC";
					ViewState["Sort"] = "ASC";
				}
				else
				{
					qry="SELECT UserID,ContactID,concat(fname,' ',lname) as name,FName,LNAme,Address,Company,Title,Status,City,LastActivityDate,Owner,State,Zip,Phone,Fax,Mobile,Email,Notes FROM leadstracking_contacts WHERE UserID = '" + userid  + "' " + ViewState["SQLWhere"] + " ORDER BY " + e.SortExpression + " DESC";
					ViewState["Sort"] = "DESC";
				}
			}

			catch(Exception)
			{
				qry="SELECT UserID,ContactID,concat(fname,' ',lname) as name,FName,LNAme,Address,City,State,Zip,Phone,Company,Title,Status,Owner,LastActivityDate,Fax,Mobile,Email,Notes FROM leadstracking_contacts WHERE UserID = '" + userid  + "' " + ViewState["SQLWhere"] + " ORDER BY " + e.SortExpression + " ASC";
				ViewState["Sort"] = "ASC";
			}

			dr = oDB.FillDataReader(qry);

			dg.DataSource = dr;
			dg.DataBind();
			dr.Close();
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
			this.lstOwner.SelectedIndexChanged += new System.EventHandler(this.lstOwner_SelectedIndexChanged);
			this.lstStatus.SelectedIndexChanged += new System.EventHandler(this.lstStatus_SelectedIndexChanged);
			this.cmdGo.Click += new System.EventHandler(this.cmdGo_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void cmdGo_Click(object sender, System.EventArgs e)
		{
			MySql.Data.MySqlClient.MySqlDataReader dr;
			clsDatabaseStuff oDB=new clsDatabaseStuff();
			string userid=SqlText(Request["UserID"]);
			string qry="";
			SQLWhere="";

			// Each end is widened by a day around the inclusive BETWEEN, e.g. 3-5-2009 to 3-7-2009
			// becomes '2009-3-4' to '2009-3-8'. A date that Convert.ToDateTime cannot parse throws
			// FormatException out of this handler.
			DateTime td = Convert.ToDateTime(Request["date_begin"]).AddDays(-1);
			string dtwhere_begin=td.Year.ToString() + "-" + td.Month.ToString() + "-" + td.Day.ToString();
			DateTime td2 = Convert.ToDateTime(Request["date_end"]).AddDays(1);
			string dtwhere_end=td2.Year.ToString() + "-" + td2.Month.ToString() + "-" + td2.Day.ToString();

			SQLWhere += " AND leadstracking_contacts.lastactivitydate Between '" + dtwhere_begin + "' and '" + dtwhere_end + "'  ";


			// "All" becomes LIKE '%', which matches every non-null Owner, so leads with a null
			// Owner are left out.
			if (lstOwner.SelectedItem.Text == "All")
				SQLWhere += " AND leadstracking_contacts.Owner LIKE  '%'" ;
			else
				SQLWhere += " AND leadstracking_contacts.Owner = '" + SqlText(lstOwner.SelectedItem.Text) + "'" ;

			// Status uses the item's Value while owner uses Text; both lists bind text and value
			// to the same column, so they are equal.
			if (lstStatus.SelectedItem.Text == "All")
				SQLWhere += " AND leadstracking_contacts.Status LIKE '%' " ; 
			else 
				SQLWhere += " AND leadstracking_contacts.status = '" + SqlText(lstStatus.SelectedItem.Value) + "'";

			qry="SELECT UserID,ContactID,Company,Title,Status,concat(fname,' ',lname) as name,FName,LNAme,Address,LastActivityDate,City,Owner,State,Zip,Phone,Fax,Mobile,Email,Notes FROM leadstracking_contacts WHERE UserID = '" + userid  + "' " + SQLWhere + " ORDER By FName,LName";

			// Stored so a later sort applies the same filters.
			ViewState["SQLWhere"]=SQLWhere;

			dr=oDB.FillDataReader(qry);

			dg.DataSource=dr;
			dg.DataBind();
			dr.Close();
			// After binding, Items.Count equals the number of rows read, so zero means no match.
			if (dg.Items.Count==0)
				litForms.Text="<table cellpadding=4 width=100%><tr><td><font style='font-family:verdana;font-size:11px;color:black'>&nbsp;&nbsp;&nbsp;No results found.</font></td></tr></table>";
		}

		/// <summary>
		/// Acts only on data rows; header and footer are skipped. It depends on the grid's column
		/// order: cell 5 holds the contact id, inserted unquoted as a number, and cell 4 receives
		/// the tooltip.
		/// </summary>
		public void SetItem ( Object sender
			, DataGridItemEventArgs e )
		{
			if ( e.Item.ItemType == ListItemType.Item	||
				 e.Item.ItemType == ListItemType.AlternatingItem )
			{
				clsDatabaseStuff oDB=new clsDatabaseStuff();

				MySql.Data.MySqlClient.MySqlDataReader dr;

				// Opens one extra query per bound row, newest notes first, at most five.
				string qry="select notedate,notetext from leadstracking_notes where contactid = " + e.Item.Cells[5].Text + " order by notedate desc limit 5"; 

				dr=oDB.FillDataReader(qry);

				int cnt = 0;
				string resultsstring = "<table width=100%><tr bgcolor=#e4e4e4><td colspan=2><b><font >Lead History Quick View</td></tr><tr  bgcolor=#f6f6f6><td width=70>Date</td><td>Note</td></tr>";
			
				while (dr.Read())
				{
					cnt ++;
					// Dates use the current culture's short date pattern; note text is
					// HTML-encoded.
					resultsstring = resultsstring + "<tr><td valign=top width=70>" +  string.Format("{0:d}",Convert.ToDateTime(dr["notedate"])) + "</td><td width=90% valign=top>" + HttpUtility.HtmlEncode(dr["notetext"].ToString()) + "</td></tr>";
				}
				dr.Close();

				// With no notes, the started table is replaced by a complete one-message table;
				// otherwise it is closed.
				if (cnt==0)
					resultsstring="<table width=100%><tr bgcolor=#e4e4e4><td colspan=2><b><font>Lead History Quick View</td></tr><tr><td colspan=2>No interaction...</td></tr></table>";
				else
					resultsstring = resultsstring + "</table>";

				// The whole HTML string becomes a single-quoted argument of the tooltip script
				// call.
				e.Item.Cells[4].Attributes.Add("onMouseover","ddrivetip('" + resultsstring +"')");
				e.Item.Cells[4].Attributes.Add("onMouseout","hideddrivetip()");
			}
		}

		/// <summary>
		/// Wired in InitializeComponent but empty; changing a list does nothing until Go is
		/// clicked.
		/// </summary>
		private void lstStatus_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void lstOwner_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}
	}

}
