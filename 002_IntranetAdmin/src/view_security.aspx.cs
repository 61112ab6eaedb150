/*
 * Lets an admin mark one view as public or secure and choose which users may reach a secure view.
 * On first load the page reads the view's description from user_views, where a leading "~s~" marks
 * it secure. It then binds a grid of users other than Guest and Administrator, sorted by
 * GroupDesc, with a heading row inserted before each group. The radio buttons either re-sort and
 * rebind the grid or enable and disable it. On save the description is rewritten with or without
 * the prefix, and hidden fields posted per grid row drive an insert or delete in
 * user_charts_access for each row flagged as changed, looping up to a count kept in ViewState.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using MySql.Data.MySqlClient;

namespace IntranetAdmin
{
	public class view_security :  System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblViewName;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.RadioButton rdViewPublic;
		protected System.Web.UI.WebControls.RadioButton rdViewSecure;
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.RadioButton rdDepartment;
		protected System.Web.UI.WebControls.RadioButton rdFname;
		protected System.Web.UI.WebControls.RadioButton rdLname;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				string ViewName="";

				clsDatabaseStuff a = new clsDatabaseStuff();
                
				
                MySqlDataReader dr;
				
				// SafeViewID puts either digits or the word NULL into the SQL text; "ViewID =
				// NULL" matches no row.
				string sTmp = "SELECT ViewID,ViewDesc FROM user_views WHERE ViewID = " + SafeViewID() ;
                dr = a.FillDataReader(sTmp);

                dr.Read();

                ViewName = dr["ViewDesc"].ToString();
				
				//Get current setting, whether secure or public, strip off ~s~ if secure
				lblViewName.Text = ViewName.Replace("~s~","");	
				dr.Close();

				// The name is loaded first, then ViewID 1 is turned away: the script alerts and
				// closes the popup, and Response.End stops the rest of the page.
				if (Request["ViewID"] == "1")
				{
					Response.Write("<script>alert('Main View is a public view!');window.close()</script>");
					Response.End();
				}
				
				// The stored prefix sets the starting radio state, and only a secure view leaves
				// the grid enabled for editing.
				if (ViewName.StartsWith("~s~"))
				{
					rdViewSecure.Checked = true;
					rdViewPublic.Checked = false;	
					dg.Enabled=true;
				}
				else
				{
					rdViewSecure.Checked = false;
					rdViewPublic.Checked = true;
					dg.Enabled=false;
				}

				// The second LEFT JOIN keeps every user and fills ReportIDHasAccess only where
				// user_charts_access holds a row for this view. That table stores the user as
				// "~v~" followed by the numeric id. Ordering by GroupDesc keeps each group's rows
				// together, so the loop below adds one heading per group.
				sTmp = "SELECT concat('~v~',user_info.UserID) As ID, user_group.GroupDesc,concat('~v~',user_info.UserID) As UserID, user_info.FName, user_info.LName, user_charts_access.ChartID AS ReportIDHasAccess  FROM    user_info LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid LEFT OUTER JOIN   user_charts_access ON concat('~v~',user_info.UserID)= user_charts_access.UserID   AND user_charts_access.ChartID =  " + SafeViewID() + " Where user_info.fname NOT IN ('Guest','Administrator') order by user_group.GroupDesc";
				
                DataSet dsusers = new DataSet();
                MySqlConnection connection = new MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");

                MySqlCommand cmd = new MySqlCommand(sTmp, connection);
                MySqlDataAdapter dad = new MySqlDataAdapter(cmd);
                dad.Fill(dsusers, "tmp");
                connection.Close();

				string cur_grp="";
                string last_grp = "";

                int i;
                int j = 1;
				// Example: the rows are in groups A, A, B. At i=0, A differs from "", so a heading
				// goes in at 0 and i moves on to the first A row. At i=3, B starts, so a heading
				// goes in at 3 and i becomes 4. The row count grows with each insert, so the loop
				// still reaches the last user, and j ends at 3.
				for (i=0; i<= dsusers.Tables[0].Rows.Count - 1;i++)
				{
					cur_grp = dsusers.Tables[0].Rows[i]["GroupDesc"].ToString();

					if (cur_grp != last_grp)
					{
						last_grp = cur_grp;
						DataRow r;
						r = dsusers.Tables[0].NewRow();
						// The group name plus a font tag goes into GroupDesc, and "SubHead" in
						// Fname is the marker that SetItem looks for.
						r["GroupDesc"] = dsusers.Tables[0].Rows[i]["GroupDesc"].ToString() + "<font>&nbsp;</font>";
						r["Fname"] = "SubHead";
						r["ID"] = "9"; //To keep it from being compared
						dsusers.Tables[0].Rows.InsertAt(r,i);
						i++;
                        j++; //counts how many sub heads there are
					}
				}

				// cmdSave_Click reads this count back to size its loop over the posted checkbox
				// fields.
				ViewState["grpcntr"] = j;

				dg.DataSource = dsusers;
				dg.DataBind();
				dsusers.Dispose();
			}
		}

        /// <summary>
        /// For an item whose cell 1 text is "SubHead", cell 1 is replaced by cell 0's text in bold
        /// on a grey row and spans three columns, while cells 0, 2 and 3 are hidden. Other items
        /// pass through unchanged.
        /// </summary>
        public void SetItem(Object  sender, DataGridItemEventArgs e)
        {          			
			if (e.Item.Cells[1].Text.Equals("SubHead"))
			{
				e.Item.BackColor= System.Drawing.Color.FromName("#d2d2d2");
				e.Item.Cells[1].Text = "<b>" + e.Item.Cells[0].Text + "</b><!--<a href=''>select all...</a>-->";
				e.Item.Cells[1].Height = Unit.Pixel(24);
				e.Item.Cells[1].Style.Add("border-bottom","1px solid black");

				//make corresponding TD cells visible/invisible
				e.Item.Cells[0].Visible = false;
				e.Item.Cells[1].Visible = true;
				e.Item.Cells[2].Visible = false;
				e.Item.Cells[3].Visible = false;
				e.Item.Cells[1].ColumnSpan = 3;

			}
         }

		
		/// <summary>
		/// Rebuilds the same grouped grid as the first load, but also orders by FName within each
		/// group.
		/// </summary>
		private void rdDepartment_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff a = new clsDatabaseStuff();
            string sTmp = "SELECT concat('~v~',user_info.UserID) As ID, user_group.GroupDesc,concat('~v~',user_info.UserID) As UserID, user_info.FName, user_info.LName, user_charts_access.ChartID AS ReportIDHasAccess  FROM    user_info LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid LEFT OUTER JOIN   user_charts_access ON concat('~v~',user_info.UserID)= user_charts_access.UserID   AND user_charts_access.ChartID =  " + SafeViewID() + " Where user_info.fname NOT IN ('Guest','Administrator') order by GroupDesc,FName";
				
            DataSet dsusers = new DataSet();
            MySqlConnection connection = new MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");

            MySqlCommand cmd = new MySqlCommand(sTmp, connection);
            MySqlDataAdapter dad = new MySqlDataAdapter(cmd);
            dad.Fill(dsusers, "tmp");
            connection.Close();

			string cur_grp="";
            string last_grp = "";

            int i;
            int j=1;
			for (i=0; i<= dsusers.Tables[0].Rows.Count - 1;i++)
			{
				cur_grp = dsusers.Tables[0].Rows[i]["GroupDesc"].ToString();
				if (cur_grp != last_grp)
				{
					last_grp = cur_grp;
					DataRow r;
					r = dsusers.Tables[0].NewRow();
					r["GroupDesc"] = dsusers.Tables[0].Rows[i]["GroupDesc"].ToString() + "<font>&nbsp;</font>";
					r["Fname"] = "SubHead";
					r["ID"] = "9"; //To keep it from being compared
					dsusers.Tables[0].Rows.InsertAt(r,i);
					i++;
                    j++; //counts how many sub heads there are
				}
			}
			
			// cmdSave_Click reads this stored value as the extra row count for its loop.
			ViewState["grpcntr"] = i;
            

			dg.DataSource = dsusers;
			dg.DataBind();
			dsusers.Dispose();
		}

		private void rdFname_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff a = new clsDatabaseStuff();


            string sTmp = "SELECT concat('~v~',user_info.UserID) As ID, user_group.GroupDesc,concat('~v~',user_info.UserID) As UserID, user_info.FName, user_info.LName, user_charts_access.ChartID AS ReportIDHasAccess  FROM    user_info LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid LEFT OUTER JOIN   user_charts_access ON concat('~v~',user_info.UserID)= user_charts_access.UserID   AND user_charts_access.ChartID =  " + SafeViewID() + " Where user_info.fname NOT IN ('Guest','Administrator') order by FName,LName";
			
			// The grid binds straight from a data reader, so no heading rows are inserted here and
			// users are listed by first name, then last name. The reader is closed once DataBind
			// has consumed it.
			MySqlDataReader dg_dr = a.FillDataReader(sTmp);
			dg.DataSource = dg_dr;
			dg.DataBind();

			dg_dr.Close();
		}

		private void rdLname_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff a = new clsDatabaseStuff();
			string sTmp = "SELECT concat('~v~',user_info.UserID) As ID, user_group.GroupDesc,concat('~v~',user_info.UserID) As UserID, user_info.FName, user_info.LName, user_charts_access.ChartID AS ReportIDHasAccess  FROM    user_info LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid LEFT OUTER JOIN   user_charts_access ON concat('~v~',user_info.UserID)= user_charts_access.UserID   AND user_charts_access.ChartID =  " + SafeViewID() + " Where user_info.fname NOT IN ('Guest','Administrator') order by LName,FName";
			
			// Same as the first-name sort, ordered by last name and then first name, without group
			// headings.
			MySqlDataReader dg_dr = a.FillDataReader(sTmp);
			dg.DataSource = dg_dr;
			dg.DataBind();
			dg_dr.Close();

		}

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit, so the handlers, Page_Load among them,
            // are attached before the Load event fires.
            base.OnInit(e);
        }
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.rdDepartment.CheckedChanged += new System.EventHandler(this.rdDepartment_CheckedChanged);
            this.rdFname.CheckedChanged += new System.EventHandler(this.rdFname_CheckedChanged);
            this.rdLname.CheckedChanged += new System.EventHandler(this.rdLname_CheckedChanged);
            this.rdViewPublic.CheckedChanged += new System.EventHandler(this.rdViewPublic_CheckedChanged);
            this.rdViewSecure.CheckedChanged += new System.EventHandler(this.rdViewSecure_CheckedChanged);
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// Returns the requested ViewID as a number for use in queries
		/// </summary>
		private string SafeViewID()
		{
			long viewId;
			// A missing or non-numeric ViewID gives "NULL"; "42" comes back as "42".
			if (long.TryParse(Request["ViewID"], out viewId)) return viewId.ToString();
			else return "NULL";
		}

		/// <summary>
		/// Function to set Yes/No based on values in ReportID
		/// </summary>
		/// <param name="status"></param>
		/// <returns></returns>
		public string ShowHasAccess(object status)
		{
			// DBNull means the LEFT JOIN found no access row, so the box stays unchecked; any
			// other value yields "checked".
			if (status.Equals(System.DBNull.Value)) return "";
            else return "checked";
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			//Create and update view name 
			clsDatabaseStuff a = new clsDatabaseStuff();

            MySqlDataReader dr;

			string sTmp;

			// Page_Load reads back the "~s~" prefix written here. The label text already has the
			// prefix stripped, so saving twice does not double it.
			if (rdViewSecure.Checked) 
				sTmp = "update user_views set viewdesc = '~s~" + MySqlHelper.EscapeString(lblViewName.Text) + "' Where ViewID = " + SafeViewID();
			else
				sTmp = "update user_views set viewdesc = '" + MySqlHelper.EscapeString(lblViewName.Text) + "' Where ViewID = " + SafeViewID();
			
			a.ExecuteSQL(sTmp);

			sTmp = "select count(*) As Count FROM user_info ";
			dr = a.FillDataReader(sTmp);
			dr.Read();

			int rowcnt = 0;

            //calculate count based on user count + number of department/groups
			rowcnt = Convert.ToInt16(dr["Count"]) + Convert.ToUInt16(ViewState["grpcntr"]);
		
			dr.Close();
			//Create and update permissions
			//SET ACCESS
			for(int i = 0; i <= rowcnt; ++i)
			{
				// Only rows whose hidden change flag is "Y" are written. A checkbox posted as "on"
				// inserts an access row, and anything else deletes it, with hdnSetAccess carrying
				// the "~v~" user id.
				if (Request["hdnSetAccessChanged" + i] == "Y")
				{
					if (Request["SetAccess" + i] == "on")
						sTmp = "INSERT INTO user_charts_access(UserID,ChartID) VALUES('" + MySqlHelper.EscapeString(Request["hdnSetAccess" + i].ToString()) + "'," +  SafeViewID() + ")";
					else //turn access off
						sTmp = "DELETE FROM user_charts_access WHERE ChartID = " + SafeViewID() + " AND UserID = '" + MySqlHelper.EscapeString(Request["hdnSetAccess" + i].ToString()) + "'";

					// A failing statement is swallowed, so the remaining rows are still processed.
					try {a.ExecuteSQL(sTmp);} 
					catch (Exception){}						
				}				
			}
			/*
			Loop from 0 to rowcnt since checkbox on webpage, hdnSetAccess holds the UserID which we set during setitem, hdnSetAccessChanged tells 
			what has changed.  Delete or insert order made according to if checkbox is checked.
			*/
				

			Response.Write("<script>opener.parent.fr_top.document.location.href='/Intranet/intranet_top.aspx?Key=" + ScriptUrlValue(Request["Key"]) + "&Colors=" + ScriptUrlValue(Request["Colors"]) + "&settabs=off&userid=" + ScriptUrlValue(Request["UserID"]) + "'</script>");	
			// The frame navigation sits inside try, so an opener without that frame still reaches
			// window.close.
			Response.Write("<script>try{opener.parent.fr_main.document.location='/IntranetAdmin/message.aspx?status=y&msg=View Security Settings have been saved!'} catch(e){};window.close()</script>");
		}

		/// <summary>
		/// Encodes a request value for use as a query string value inside a script string literal
		/// </summary>
		private static string ScriptUrlValue(string value)
		{
			// UrlEncode first fits the value to a query string, then JavaScriptStringEncode keeps
			// it from ending the single-quoted script string. A null value becomes empty.
			return System.Web.HttpUtility.JavaScriptStringEncode(System.Web.HttpUtility.UrlEncode(value ?? ""));
		}

		private void rdViewPublic_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only the grid's enabled state changes here; nothing is stored until cmdSave is
			// clicked.
			dg.Enabled=false;	
		}

		private void rdViewSecure_CheckedChanged(object sender, System.EventArgs e)
		{
			// Re-enables the grid so the checkboxes can be edited; the secure prefix is written
			// only by cmdSave_Click.
			dg.Enabled=true;	
		}
	}
}
