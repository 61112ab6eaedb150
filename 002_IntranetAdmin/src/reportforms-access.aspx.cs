/*
 * Lets an administrator mark one forms document as public or restricted and choose which employees
 * may open it. On first load the page reads the document's flag and binds a grid of employees,
 * with a header row before each group. A save writes the flag and then walks indexed posted fields
 * to add or remove per-user access rows. The header count is kept in ViewState between these
 * steps, because the save loop uses it to know how many indices to scan.
 */
namespace IntranetAdmin {
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MySql.Data.MySqlClient;

	public class reportforms_access : System.Web.UI.Page {
		protected System.Web.UI.WebControls.Label lblReportName;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.RadioButton rdDepartment;
		protected System.Web.UI.WebControls.RadioButton rdFname;
		protected System.Web.UI.WebControls.RadioButton rdLname;
		protected System.Web.UI.WebControls.RadioButton rdPublic;
		protected System.Web.UI.WebControls.RadioButton rdRestricted;
		protected System.Web.UI.WebControls.DataGrid dg;

		/// <summary>
		/// Returns the ID query value as digits only: a missing or non-numeric value fails
		/// TryParse, leaving id at 0, so "0" is returned and concatenated into each query.
		/// </summary>
		private string GetDocID() {
			int id;
			int.TryParse(Request["ID"], out id);
			return id.ToString();
		}

		private void Page_Load(object sender, System.EventArgs e) {
			// Runs only on the first request; on postbacks the grid is rebuilt from ViewState or
			// by the sort handlers below.
			if (!IsPostBack) {
				string tmpsql="";
				clsDatabaseStuff db=new clsDatabaseStuff();

				tmpsql="select DocumentID,Restricted,DocumentGroup,DocumentName FROM content_FormsDocs where DocumentID = " + GetDocID();
				
				MySqlDataReader dr = db.FillDataReader(tmpsql);

				// Reads one row for the document; only a Restricted value of exactly "Y" selects
				// the restricted state, and any other value, including empty, is shown as public.
				dr.Read();
				this.lblReportName.Text=dr["DocumentName"].ToString();
				string getrestricted=dr["Restricted"].ToString();
				dr.Close();
	
				if (getrestricted=="Y") { // is restricted
					this.rdRestricted.Checked=true;
					this.rdPublic.Checked=false;
					this.dg.Enabled=true;
					this.lblMessage.Text="Document is restricted, select employees from list below to grant access.";
				} else {
					this.rdRestricted.Checked=false;
					this.rdPublic.Checked=true;
					this.dg.Enabled=false;
					this.lblMessage.Text="Document is public, all employees will be able to see this Document.";
				}
				// Lists every user except those with first name Administrator or Guest,
				// left-joined to this document's access and exclude rows, so ReportIDHasAccess is
				// non-null only when an access row exists.
				tmpsql= "SELECT user_info.UserID As ID,user_FormsDocs_exclude.DocID, user_group.GroupDesc,user_info.UserID, user_info.FName, " +
					"         user_info.LName, user_FormsDocs_exclude.DocID AS ReportSelected,           user_FormsDocs_access.DocID AS ReportIDHasAccess " +
					" FROM    user_info LEFT OUTER JOIN         " +
            		" user_FormsDocs_access ON user_info.UserID = user_FormsDocs_access.UserID " +
					" AND user_FormsDocs_access.DocID = " + GetDocID() +
					" LEFT OUTER JOIN user_FormsDocs_exclude ON user_info.UserID = user_FormsDocs_exclude.UserID " +
					" AND user_FormsDocs_exclude.DocID = " + GetDocID() +
					" LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid " +
					" Where user_info.fname not in ('Administrator','Guest') ORDER BY GroupDesc,FName";
	
				DataSet myds=new DataSet();
				MySqlConnection mycon = new MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
				MySqlCommand mysql=new MySqlCommand(tmpsql, mycon) ;
				MySqlDataAdapter myda=new MySqlDataAdapter(mysql);
				myda.Fill(myds,"tmp");
				mycon.Close();
		
				string grouptmpl="";
				string grouptmpl2="";
				int i;
				int cntr=1;

				// Inserts a header row before each run of equal GroupDesc values; Rows.Count is
				// re-read every pass, so the loop covers the added rows. After InsertAt(i) the
				// original row sits at i+1, and the extra i++ skips it. Example: groups A,A,B
				// become H(A),A,A,H(B),B and cntr ends at 3. Because grouptmpl2 starts empty, a
				// first row with no group (DBNull prints as "") gets no header.
				for (i=0;i <= myds.Tables[0].Rows.Count-1;i++) {
					grouptmpl=myds.Tables[0].Rows[i]["GroupDesc"].ToString();
					if (grouptmpl !=grouptmpl2) {
						grouptmpl2=grouptmpl;
						DataRow myrow=myds.Tables[0].NewRow();
						myrow["GroupDesc"]=myds.Tables[0].Rows[i]["GroupDesc"].ToString()+"<font>&nbsp;</font>";
						myrow["Fname"]="SubHead";
						myrow["DocID"]="9";
						myds.Tables[0].Rows.InsertAt(myrow,i);
						i++;
						cntr++;
					}
				}
				// cntr starts at 1, so it holds the number of headers plus one; cmdSave adds it to
				// the user count.
				this.ViewState["grpcntr"]=cntr;
				dg.DataSource=myds;
				dg.DataBind();
				myds.Dispose();
			}

		}

		/// <summary>
		/// Turns a header row inserted by the grouping loop, found by the SubHead text in its
		/// second cell, into one gray bold cell that spans three columns and shows the group name
		/// from the hidden first cell.
		/// </summary>
		public void SetItem(Object sender, DataGridItemEventArgs e) {

			if (e.Item.Cells[1].Text.Equals("SubHead")) {
				e.Item.BackColor=Color.FromName("#d2d2d2");
				e.Item.Cells[1].Text="<b>"+ e.Item.Cells[0].Text+ "</b><!--<a href=''>select all...</a>-->" ;
				e.Item.Cells[1].Height=24;
				e.Item.Cells[1].Style.Add("border-bottom","1px solid black");

				e.Item.Cells[0].Visible=false;
				e.Item.Cells[1].Visible=true;
				e.Item.Cells[2].Visible=false ;
				e.Item.Cells[3].Visible=false ;
				e.Item.Cells[1].ColumnSpan=3 ;
			}
		}
			#region Web Form Designer generated code
			/// <summary>
			/// Handlers are attached before base.OnInit so they are in place for every later page
			/// event.
			/// </summary>
			override protected void OnInit(EventArgs e) {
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
			private void InitializeComponent() {    
				this.rdPublic.CheckedChanged += new System.EventHandler(this.rdPublic_CheckedChanged);
				this.rdRestricted.CheckedChanged += new System.EventHandler(this.rdRestricted_CheckedChanged);
				this.Load += new System.EventHandler(this.Page_Load);
				this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
				this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
				this.rdDepartment.CheckedChanged += new System.EventHandler(this.rdDepartment_CheckedChanged);
				this.rdFname.CheckedChanged += new System.EventHandler(this.rdFname_CheckedChanged);
				this.rdLname.CheckedChanged += new System.EventHandler(this.rdLname_CheckedChanged);
			}
			#endregion

		/// <summary>
		/// Fires on postback when the public button becomes checked; it only disables the grid and
		/// changes the message, and nothing is stored until Save.
		/// </summary>
		private void rdPublic_CheckedChanged(object sender, System.EventArgs e) {
			this.dg.Enabled=false;
			//toggle labels
			//toggle datagrid enabled/disabled
			this.lblMessage.Text="QuickLink is public, all employees will be able to see this QuickLink.";


		}

		/// <summary>
		/// Mirror of the public handler: it enables the grid so access boxes can be changed, and
		/// still writes nothing to the database.
		/// </summary>
		private void rdRestricted_CheckedChanged(object sender, System.EventArgs e) {
			this.dg.Enabled=true;
			//toggle labels
			//toggle datagrid enabled/disabled
			this.lblMessage.Text="QuickLink is restricted, select employees from list below to grant access for this QuickLink.";
		}

		/// <summary>
		/// Rebinds the list grouped by department with the same header insertion as Page_Load and
		/// refreshes grpcntr to match the new headers.
		/// </summary>
		private void rdDepartment_CheckedChanged(object sender, System.EventArgs e) {
			clsDatabaseStuff db=new clsDatabaseStuff();
			String tmpsql="SELECT user_info.UserID As ID,user_FormsDocs_exclude.DocID, user_group.GroupDesc,user_info.UserID, user_info.FName, " + 
				"         user_info.LName, user_FormsDocs_exclude.DocID AS ReportSelected,           user_FormsDocs_access.DocID AS ReportIDHasAccess" +
				" FROM    user_info LEFT OUTER JOIN         " +
				" user_FormsDocs_access ON user_info.UserID = user_FormsDocs_access.UserID" +
				" AND user_FormsDocs_access.DocID = " + GetDocID() +
				" LEFT OUTER JOIN user_FormsDocs_exclude ON user_info.UserID = user_FormsDocs_exclude.UserID" +
				" AND user_FormsDocs_exclude.DocID = " + GetDocID() +
				" LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid" +
				" WHERE user_info.fname not in ('Administrator','Guest') ORDER BY GroupDesc,FName";

			
			DataSet myds=new DataSet();
			MySqlConnection mycon = new MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
			MySqlCommand mysql=new MySqlCommand(tmpsql, mycon);
			MySqlDataAdapter myda=new MySqlDataAdapter(mysql);
			myda.Fill(myds,"tmp");

			mycon.Close();
			
			string grouptmpl="";
			string grouptmpl2="";
			int i;
			int cntr=1;
			for (i=0;i <= myds.Tables[0].Rows.Count-1;i++) {
				grouptmpl=myds.Tables[0].Rows[i]["GroupDesc"].ToString();
				if (grouptmpl !=grouptmpl2) {
					grouptmpl2=grouptmpl;
					DataRow myrow=myds.Tables[0].NewRow();
					myrow["GroupDesc"]=myds.Tables[0].Rows[i]["GroupDesc"].ToString()+"<font>&nbsp;</font>";
					myrow["Fname"]="SubHead";
					myrow["DocID"]="9";
					myds.Tables[0].Rows.InsertAt(myrow,i);
					i++;
					cntr++;
				}
			}
			this.ViewState["grpcntr"]=cntr;
			this.dg.DataSource=myds;
			this.dg.DataBind();
			myds.Dispose();

		}

		/// <summary>
		/// Binds straight from a reader sorted by first name, with no header rows, and leaves
		/// grpcntr at the value from the last grouped binding.
		/// </summary>
		private void rdFname_CheckedChanged(object sender, System.EventArgs e) {
			clsDatabaseStuff db=new clsDatabaseStuff();
			string tmpsql="SELECT user_info.UserID As ID,user_FormsDocs_exclude.DocID, user_group.GroupDesc,user_info.UserID, user_info.FName, " + 
				"         user_info.LName, user_FormsDocs_exclude.DocID AS ReportSelected,           user_FormsDocs_access.DocID AS ReportIDHasAccess" +
				" FROM    user_info LEFT OUTER JOIN         " +
				" user_FormsDocs_access ON user_info.UserID = user_FormsDocs_access.UserID" +
				" AND user_FormsDocs_access.DocID = " + GetDocID() +
				" LEFT OUTER JOIN user_FormsDocs_exclude ON user_info.UserID = user_FormsDocs_exclude.UserID " +
				" AND user_FormsDocs_exclude.DocID = " + GetDocID() +
				" LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid " +
				" WHERE user_info.fname not in ('Administrator','Guest') ORDER BY FName,LName";
			MySqlDataReader dr=db.FillDataReader(tmpsql);
			this.dg.DataSource=dr;
			this.dg.DataBind();
			dr.Close();
		}

		/// <summary>
		/// Same as the first-name sort but ordered by LName then FName; grpcntr is likewise left
		/// unchanged.
		/// </summary>
		private void rdLname_CheckedChanged(object sender, System.EventArgs e) {
				clsDatabaseStuff db=new clsDatabaseStuff();
				string tmpsql= "SELECT user_info.UserID As ID,user_FormsDocs_exclude.DocID, user_group.GroupDesc,user_info.UserID, user_info.FName, " + 
					"         user_info.LName, user_FormsDocs_exclude.DocID AS ReportSelected,           user_FormsDocs_access.DocID AS ReportIDHasAccess" +
					" FROM    user_info LEFT OUTER JOIN         " +
					" user_FormsDocs_access ON user_info.UserID = user_FormsDocs_access.UserID" +
					" AND user_FormsDocs_access.DocID = " + GetDocID() +
					" LEFT OUTER JOIN user_FormsDocs_exclude ON user_info.UserID = user_FormsDocs_exclude.UserID " +
					" AND user_FormsDocs_exclude.DocID = " + GetDocID() +
					" LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid " +
					" WHERE user_info.fname not in ('Administrator','Guest') ORDER BY LName,FName";
				
				MySqlDataReader dr=db.FillDataReader(tmpsql);
				dg.DataSource=dr;
				dg.DataBind();
				dr.Close();
		}



		private void cmdCancel_Click(object sender, System.EventArgs e) {
			// Passes the incoming UserID value on to the list page.
			Response.Redirect("reportsforms.aspx?userid="+Request["UserID"]);
		}



		private void cmdSave_Click(object sender, System.EventArgs e) {
			string tmpsql="";
			clsDatabaseStuff db=new clsDatabaseStuff();
			MySqlDataReader dr;

			// Public clears every access row for the document. Restricted keeps the existing rows
			// and changes only the flag.
			if (this.rdPublic.Checked==true) {
				tmpsql="UPDATE content_FormsDocs SET Restricted = 'N' WHERE DocumentID ="+ GetDocID();
				db.ExecuteSQL(tmpsql);	
				tmpsql="DELETE FROM user_FormsDocs_access WHERE DocID ="+ GetDocID();
				db.ExecuteSQL(tmpsql);
					
			} else {
				tmpsql="UPDATE content_FormsDocs SET Restricted = 'Y' WHERE DocumentID ="+ GetDocID();
				db.ExecuteSQL(tmpsql);
			}			
				
			//use grpcntr & ViewState so we can find out how many total records there are
			//since the grouphead datagridrows are not bound
			tmpsql="select count(*) As Count FROM user_info ";
			dr=db.FillDataReader(tmpsql);
			dr.Read();
			// Upper bound for the posted field indices: the count of all user_info rows, including
			// the two excluded names, plus grpcntr. For example, 10 users and 3 headers give 10 +
			// 4 = 14, so indices 0 to 13 are checked. A count above 32767 makes Convert.ToInt16
			// throw.
			int recs=Convert.ToInt16(dr["Count"])+ Convert.ToUInt16(this.ViewState["grpcntr"]);
			dr.Close();
			
			// This runs after the public-case delete, so a box toggled on is inserted again even
			// when the document was just made public.
			for (int i=0;i <= recs-1;i++) {
				//the hidden field is set on the client side whether or not the item
				//has been toggled, if it hasn't then we won't have to process anything
				if (Request["hdnSetAccessChanged"+i] == "Y") {
					// A checked box posts "on": it inserts an access row for the user ID held in
					// the matching hidden field, and otherwise deletes that user's row. The ID is
					// escaped with MySqlHelper before it is quoted into the SQL.
					if (Request["SetAccess"+i] == "on") {
						tmpsql="INSERT INTO user_FormsDocs_access(UserID,DocID) VALUES('" + 
							MySqlHelper.EscapeString(Request["hdnSetAccess"+i].ToString()) + "'," + GetDocID()+")";
					} else {
						tmpsql="DELETE FROM user_FormsDocs_access WHERE DocID = "+ GetDocID() +
							" AND UserID = '"+ MySqlHelper.EscapeString(Request["hdnSetAccess"+i].ToString())+"'";
					}
					// An exception from one statement is discarded, so the remaining indices are
					// still processed.
					try {
						db.ExecuteSQL(tmpsql);						
					} catch (Exception) {
					}
				}				
			}
			Response.Redirect("reportsforms.aspx?userid="+Request["UserID"]);
			
		}

		/// <summary>
		/// Maps a DBNull column value to an empty string and any other value to "checked".
		/// </summary>
		public string ShowHasAccess(object status) {
			if (status.Equals(DBNull.Value))
				return "";
			else
				return "checked";
		}


	}
}
