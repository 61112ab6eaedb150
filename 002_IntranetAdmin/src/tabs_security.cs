/*
 * Serves a pop-up page for setting who may see one intranet tab, identified by the TabID request
 * value with its "Tab_" prefix removed. A tab counts as restricted when intranet_tabs holds a
 * second row whose TabID is the tab's ID times 1000; the radio buttons and the grid's enabled
 * state follow that row. The grid lists users with a checkmark where user_metrics_access links
 * them to the tab, and group-sorted views get a header row inserted before each group.
 * cmdSave_Click rebuilds the security row, applies the posted per-user checkbox changes, then
 * refreshes the opener frames and closes the window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for tabs_security.
	/// </summary>
	public class tabs_security : System.Web.UI.Page
	{
		/// <summary>
		/// Controls bound by name to the page markup; dg shows the user list and litGroups receives
		/// hand-built HTML for the group checklist.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblTabName;
		protected System.Web.UI.WebControls.Label lblLink;
		protected System.Web.UI.WebControls.TextBox txtTabLink;
		protected System.Web.UI.WebControls.Label lblGrpCnt;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.RadioButton rdTabPublic;
		protected System.Web.UI.WebControls.RadioButton rdTabSecure;
		protected System.Web.UI.WebControls.RadioButton rdDepartment;
		protected System.Web.UI.WebControls.RadioButton rdFname;
		protected System.Web.UI.WebControls.RadioButton rdLname;
		protected System.Web.UI.WebControls.Literal litGroups;
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.RadioButton rdPublic;
		protected System.Web.UI.WebControls.RadioButton rdRestricted;
		protected System.Web.UI.WebControls.Label lblMessage;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Runs only on the first request; later postbacks keep the grid and radio state from
			// view state and are handled by the event methods.
			if (!IsPostBack)
			{
				string sLink="";
				string sTabName="";
				string sTabType="";
				string sTabID="";
				bool bRowExists=false;
				string sGroups="";
				string cde=@"" + (char)34;

				clsDatabaseStuff db=new clsDatabaseStuff();
				MySqlDataReader dr;

				//following block gets the ID of the selected Tab
				string sqlstat0 = "SELECT TabID,TabName,TabDesc,Page,TabType FROM intranet_tabs WHERE TabName = '" + MySqlHelper.EscapeString(Request["TabID"].Replace("Tab_","")) + "'";
				dr=db.FillDataReader(sqlstat0);
				dr.Read();
				sLink=dr["Page"].ToString();
				sTabName=dr["TabDesc"].ToString();
				sTabType=dr["TabType"].ToString();
				sTabID=dr["TabID"].ToString();
				// Kept in view state so the sort handlers on later postbacks can rebuild the same
				// query without looking the tab up again.
				ViewState["sTabID"]=sTabID;
				lblTabName.Text=sTabName;
				dr.Close();
				
				//following block determines if current tab has entry in table that determines if tab is public or secure
				sqlstat0 =  "select tabid,tabdesc,page from intranet_tabs where tabid = " + (Convert.ToInt32(sTabID) * 1000);
				dr=db.FillDataReader(sqlstat0);
				if(dr.Read())
				{
					bRowExists=true;
					sGroups=dr["page"].ToString();
					rdRestricted.Checked=true;
					rdPublic.Checked=false;
					this.dg.Enabled = true;
				}
				else
				{
					rdRestricted.Checked=false;
					rdPublic.Checked=true;
					this.dg.Enabled = false;
				}
				dr.Close();

				// The left join on user_metrics_access leaves ReportIDHasAccess null for users
				// without access to this tab, which ShowHasAccess turns into an unchecked box.
				string sqlstat1 = "SELECT concat('~t~',user_info.UserID) As ID, user_group.GroupDesc,concat('~t~',user_info.UserID) As UserID, user_info.FName, user_info.LName, user_metrics_access.MetricID AS ReportIDHasAccess "
					+" FROM    user_info LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid LEFT OUTER JOIN "
					+"  user_metrics_access ON concat('~t~',user_info.UserID)= user_metrics_access.UserID   AND user_metrics_access.MetricID =  " + sTabID
					+" Where user_info.fname NOT IN ('Guest','Administrator') order by user_group.GroupDesc";

				// A DataSet is used rather than a reader because the loop below inserts rows into
				// the table before binding.
				System.Data.DataSet ds = new System.Data.DataSet();
				MySqlConnection myConnection =new MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
				MySqlCommand myCommand = new MySqlCommand(sqlstat1,myConnection);
				MySqlDataAdapter da = new MySqlDataAdapter (myCommand);
				da.Fill(ds,"tmp");
				myConnection.Close();

				//must add subheaders for groups, would like to use literal control but dont know any other way than to insert a row
				string x="";
				string y="";
				int groupcntr=1;
				// Inserting at index i pushes the current user down one place, so i is advanced
				// past it. With groups A, A, B the table becomes HA, A, A, HB, B and groupcntr
				// ends at 3. Empty or null group names match the initial empty y, so such rows
				// sorted first get no header.
				for(int i=0;i<=ds.Tables[0].Rows.Count -1;i++)
				{
					x=ds.Tables[0].Rows[i]["GroupDesc"].ToString();
					if(x!=y)
					{
						y=x;
						//insert subhead row
						DataRow sr;
						sr=ds.Tables[0].NewRow();
						// The &nbsp; font tag keeps the header cell from rendering empty.
						sr["GroupDesc"]=ds.Tables[0].Rows[i]["GroupDesc"].ToString() + "<font>&nbsp;</font>";
						sr["Fname"]="SubHead";
						sr["ID"]="9";

						ds.Tables[0].Rows.InsertAt(sr,i);
						i=i + 1;
						groupcntr=groupcntr+1;
					};
				};
				// Stored so cmdSave_Click can size its loop over posted checkbox indexes to
				// include the inserted header rows.
				ViewState["grpcntr"]=groupcntr;
				this.dg.DataSource=ds;	
				this.dg.DataBind();
				ds.Dispose();
			
			}
		}

		/// <summary>
		/// Handles grid items as they are created. A row whose second cell reads "SubHead" is
		/// turned into a grey bold header that shows the group text from cell 0 spanning three
		/// columns, with the other cells hidden.
		/// </summary>
		public void SetItem(object sender, DataGridItemEventArgs e)
		{
			if(e.Item.Cells[1].Text.Equals("SubHead"))
			{
				e.Item.BackColor=System.Drawing.Color.FromName("#d2d2d2");	
				e.Item.Cells[1].Text = "<b>" + e.Item.Cells[0].Text + "</b><!--<a href=''>select all...</a>-->";
				e.Item.Cells[1].Height=24;
				e.Item.Cells[1].Style.Add("border-bottom","1px solid black");
				e.Item.Cells[0].Visible=false;
				e.Item.Cells[1].Visible=true;
				e.Item.Cells[2].Visible=false;
				e.Item.Cells[3].Visible=false;
				e.Item.Cells[1].ColumnSpan =3;
			};
			

		}

		private void rdPublic_CheckedChanged(object sender, System.EventArgs e)
		{
			this.dg.Enabled = false;
			
		}

		/// <summary>
		/// Rebuilds the grid sorted by group with header rows, repeating the Page_Load query and
		/// insertion loop using the tab ID saved in view state.
		/// </summary>
		private void rdDepartment_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff db=new clsDatabaseStuff();
			MySqlDataReader dr;
			string sqlstat2="SELECT concat('~t~',user_info.UserID) As ID, user_group.GroupDesc,concat('~t~',user_info.UserID) As UserID, user_info.FName, user_info.LName, user_metrics_access.MetricID AS ReportIDHasAccess "
				+" FROM    user_info LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid LEFT OUTER JOIN "
				+"  user_metrics_access ON concat('~t~',user_info.UserID)= user_metrics_access.UserID   AND user_metrics_access.MetricID =  " + ViewState["sTabID"]
				+" Where user_info.fname NOT IN ('Guest','Administrator') order by user_group.GroupDesc";

			System.Data.DataSet ds = new System.Data.DataSet();
			MySqlConnection myConnection =new MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
			MySqlCommand myCommand = new MySqlCommand(sqlstat2,myConnection);
			MySqlDataAdapter da = new MySqlDataAdapter (myCommand);
			da.Fill(ds,"tmp");
			myConnection.Close();
			//must add subheaders for groups, would like to use literal control but dont know any other way than to insert a row
			string x="";
			string y="";
			int groupcntr=1;
			for(int i=0;i<=ds.Tables[0].Rows.Count -1;i++)
			{
				x=ds.Tables[0].Rows[i]["GroupDesc"].ToString();
				if(x!=y)
				{
					y=x;
					//insert subhead row
					DataRow sr;
					sr=ds.Tables[0].NewRow();
					sr["GroupDesc"]=ds.Tables[0].Rows[i]["GroupDesc"].ToString() + "<font>&nbsp;</font>";
					sr["Fname"]="SubHead";
					sr["ID"]="9";

					ds.Tables[0].Rows.InsertAt(sr,i);
					i=i + 1;
					groupcntr=groupcntr+1;
				};
			};
			ViewState["grpcntr"]=groupcntr;
			this.dg.DataSource=ds;	
			this.dg.DataBind();
			ds.Dispose();
		}

		/// <summary>
		/// Binds straight from a reader sorted by first then last name, so no group header rows are
		/// inserted and grpcntr keeps its earlier value.
		/// </summary>
		private void rdFname_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff db=new clsDatabaseStuff();
			
			MySqlDataReader dr;
			string sqlstat2="SELECT concat('~t~',user_info.UserID) As ID, user_group.GroupDesc,concat('~t~',user_info.UserID) As UserID, user_info.FName, user_info.LName, user_metrics_access.MetricID AS ReportIDHasAccess "
				+" FROM    user_info LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid LEFT OUTER JOIN "
				+"  user_metrics_access ON concat('~t~',user_info.UserID)= user_metrics_access.UserID   AND user_metrics_access.MetricID =  " + ViewState["sTabID"]
				+" Where user_info.fname NOT IN ('Guest','Administrator') order by FName,LName";

			dr=db.FillDataReader(sqlstat2);
			this.dg.DataSource=dr;	
			this.dg.DataBind();
			dr.Close();
		}

		/// <summary>
		/// Same as the first-name sort but ordered by last name first.
		/// </summary>
		private void rdLname_CheckedChanged(object sender, System.EventArgs e)
		{
			clsDatabaseStuff db=new clsDatabaseStuff();

			MySqlDataReader dr;
			string sqlstat2="SELECT concat('~t~',user_info.UserID) As ID, user_group.GroupDesc,concat('~t~',user_info.UserID) As UserID, user_info.FName, user_info.LName, user_metrics_access.MetricID AS ReportIDHasAccess "
				+" FROM    user_info LEFT OUTER JOIN user_group ON user_group.groupid = user_info.groupid LEFT OUTER JOIN "
				+"  user_metrics_access ON concat('~t~',user_info.UserID)= user_metrics_access.UserID   AND user_metrics_access.MetricID =  " + ViewState["sTabID"]
				+" Where user_info.fname NOT IN ('Guest','Administrator') order by LName,FName";

			dr=db.FillDataReader(sqlstat2);
			this.dg.DataSource=dr;	
			this.dg.DataBind();
			dr.Close();
		}

		private void rdRestricted_CheckedChanged(object sender, System.EventArgs e)
		{
			this.dg.Enabled = true;
			
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches Page_Load and the control handlers before base.OnInit, so
		/// they are in place before the Load event fires.
		/// </summary>
		protected override void OnInit(EventArgs e)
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
			this.rdPublic.CheckedChanged += new System.EventHandler(this.rdPublic_CheckedChanged);
			this.rdRestricted.CheckedChanged += new System.EventHandler(this.rdRestricted_CheckedChanged);
			this.rdDepartment.CheckedChanged += new System.EventHandler(this.rdDepartment_CheckedChanged);
			this.rdFname.CheckedChanged += new System.EventHandler(this.rdFname_CheckedChanged);
			this.rdLname.CheckedChanged += new System.EventHandler(this.rdLname_CheckedChanged);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// status is the ReportIDHasAccess value; DBNull means no access row was joined, and any
		/// other value yields the "checked" attribute text.
		/// </summary>
		public string ShowHasAccess(object status)
		{
			if (status.Equals(DBNull.Value)) return "";
			return "checked";
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string Sqlstat="";
			clsDatabaseStuff db=new clsDatabaseStuff();
			//following block gets the TabID of the selected Tab
			Sqlstat = "SELECT TabID FROM intranet_tabs WHERE TabName = '" + MySqlHelper.EscapeString(Request["TabID"].Replace("Tab_","")) + "'";
			MySqlDataReader dr;
			dr=db.FillDataReader(Sqlstat);
			dr.Read();
			string sTabID = dr["TabID"].ToString();
			dr.Close();


			// The security row is always removed first; it is written back below only when
			// Restricted is selected, so choosing Public leaves the tab with no such row.
			Sqlstat="delete from intranet_tabs where tabid =" + (Convert.ToInt32(sTabID) * 1000);
			db.ExecuteSQL(Sqlstat);
			//following  block determines if menu is public or secure, deletes security record in team intranet menu table if it exists
	
			if(rdRestricted.Checked==true)
			{
				// Page is saved empty, so any comma-separated group list previously stored there
				// is cleared.
				Sqlstat="insert into intranet_tabs(TabID,TabDesc,Page) values (" + (Convert.ToInt32(sTabID) * 1000) + ",'Secure','')" ;
				db.ExecuteSQL(Sqlstat);
				//following block obtains newly inserted record "temporarily" one less than auto increase, 
				//to enable reverse search and thus enable auto increment to be properly reset
				Sqlstat="select max(tabid) As MaxID from intranet_tabs where tabid <1000";
				dr=db.FillDataReader(Sqlstat);
				dr.Read();
				string sNewID=dr["MaxID"].ToString();
				dr.Close();
				int iNewID;
				int.TryParse(sNewID, out iNewID);
				Sqlstat="ALTER TABLE intranet_tabs AUTO_INCREMENT = " + (iNewID + 1);
				db.ExecuteSQL(Sqlstat);
				//insert selections into user_metrics_access
				Sqlstat="select count(*) As Count FROM user_info ";
				dr=db.FillDataReader(Sqlstat);
				dr.Read();
				// The posted checkbox indexes follow grid rows, so the bound is the user count
				// plus grpcntr to cover the inserted header rows as well.
				int iCount = Convert.ToInt16( dr["Count"]) + Convert.ToUInt16(ViewState["grpcntr"]);
				dr.Close();												   

				for(int i=0;i<=iCount-1;i++)
				{
					//can't do this with checkboxes, as they are not posted for unchecked items, so grab those that changed
					//checked and unchecked, then do appropriate action
					if(Request["hdnSetAccessChanged" + i]=="Y") 
					{
						// A posted checkbox value of "on" means checked, so an access row is
						// inserted; a changed but unposted box means unchecked, so the row is
						// deleted.
						if(Request["SetAccess" + i]=="on")
						{ //insert rows
							Sqlstat="INSERT INTO user_metrics_access(UserID,MetricID) VALUES('" 
								+ MySqlHelper.EscapeString(Request["hdnSetAccess" + i].ToString()) + "'," + sTabID + ")";
						}
						else
						{
							//delete rows
							Sqlstat="DELETE FROM user_metrics_access WHERE MetricID = " + sTabID + " AND UserID = '"
								+ MySqlHelper.EscapeString(Request["hdnSetAccess" + i].ToString()) + "'";
						};
						// Each statement's exception is discarded, so one failing insert or delete
						// does not stop the remaining rows from being processed.
						try
						{
							db.ExecuteSQL(Sqlstat);
						}
						catch(Exception) {}
					}; //end changed   just an optimization measure, to avoid unnecassarily looping, though a barely noticeable one							
				};//end i
			}// delete row if set to public
			// Reloads the opener's top frame with the caller's Key, Colors and UserID carried
			// through URL-encoded and settabs=off.
			Response.Write("<script>opener.parent.fr_top.document.location.href='/Intranet/intranet_top.aspx?Key=" + HttpUtility.UrlEncode(Request["Key"])  
				+ "&Colors=" + HttpUtility.UrlEncode(Request["Colors"]) + "&settabs=off" 
				+ "&userid=" + HttpUtility.UrlEncode(Request["UserID"]) + "'</script>");

			// Shows a confirmation in the opener's main frame if it is reachable, then closes this
			// pop-up either way.
			Response.Write("<script>try{opener.parent.fr_main.document.location='/IntranetAdmin/message.aspx?status=y&msg=Tab Security Settings have been saved!'} catch(e){};window.close()</script>");
		}

		/// <summary>
		/// Renders every non-empty group as a greyed, disabled checkbox in a literal table and
		/// stores how many were listed in lblGrpCnt.
		/// </summary>
		private void rdTabPublic_CheckedChanged(object sender, System.EventArgs e)
		{
			MySqlDataReader dr;
			clsDatabaseStuff db=new clsDatabaseStuff();

			string sqlstat2="select groupid,groupdesc from user_group where groupdesc <> ''";		
			dr=db.FillDataReader(sqlstat2);
			//following block binds group desc to a literal control
			this.litGroups.Text="<table class='F1' bgcolor=#f6f6f6 width=99% style='border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'><tr height=24 bgcolor=#e4e4e4><td style='border-bottom:1px outset;' colspan=3><b>User Groups/Departments</b></td></tr>";
			int iGroups=0;
			while(dr.Read())
			{
				iGroups=iGroups+1;
				this.litGroups.Text = this.litGroups.Text
					+"<tr height=25><td width=10><input disabled type=checkbox></td><td width=95%><font color=#a4a4a4>" + dr["groupdesc"].ToString() + "</font></td></tr>";
			}
			this.lblGrpCnt.Text = iGroups.ToString();
			dr.Close();  
			this.litGroups.Text=this.litGroups.Text + "</table>";
											 
		}

		private void rdTabSecure_CheckedChanged(object sender, System.EventArgs e)
		{
			string sLink="";
			bool bRowExists=false;
			string sGroups="";
			string cde=@"" + (char)34;

			clsDatabaseStuff db=new clsDatabaseStuff();
			MySqlDataReader dr;

			//following block gets the ID of the selected Tab
			string sqlstat0 = "SELECT TabID,TabName,TabDesc,Page,TabType FROM intranet_tabs WHERE TabName = '" + MySqlHelper.EscapeString(Request["TabID"].Replace("Tab_","")) + "'";
			dr=db.FillDataReader(sqlstat0);
			dr.Read();
			sLink=dr["TabID"].ToString();
			dr.Close();
			
			//following block determines if current tab has entry in table that determines if tab is public or secure
			sqlstat0 =  "select tabid,tabdesc,page from intranet_tabs where tabid = " + (Convert.ToInt32(sLink) * 1000);
			dr=db.FillDataReader(sqlstat0);
			if(dr.Read())
			{
				bRowExists=true;
				// Page of the security row holds the allowed group IDs as a comma-separated list,
				// split below to decide which boxes start checked.
				sGroups=dr["page"].ToString();
			}
			dr.Close();


			string sqlstat2="select groupid,groupdesc from user_group where groupdesc <> ''";		
			dr=db.FillDataReader(sqlstat2);
			//following block binds checkbox list along with groups  in this checkboxlist as well as group ids to a literal control
			this.litGroups.Text="<table class='F1' bgcolor=#f6f6f6 width=99% style='border-top:1px solid black;border-right:1px solid black;border-left:1px solid black;border-bottom:1px solid black;'><tr height=24 bgcolor=#e4e4e4><td style='border-bottom:1px outset;' colspan=3><b>User Groups/Departments</b></td></tr>";
			int iGroups=0;
			while(dr.Read())
			{
				iGroups=iGroups+1;
				//if previously public and checked now, this will be false
				if(bRowExists==true )
				{
					string[] sGps=sGroups.Split(',');
					// Matching is by exact string, so "12" in the stored list checks group 12 but
					// not group 1.
					if(Array.IndexOf(sGps,dr["groupid"].ToString()) !=-1)
					{
						this.litGroups.Text = this.litGroups.Text
							+"<tr height=25><td width=10><input  type=hidden size=2 name=AddGroup" + iGroups + " value=A><input onclick=" + cde + "if(this.checked) {document.Form1.AddGroup" + iGroups + ".value='A'} else {document.Form1.AddGroup" + iGroups + ".value = ''}" +cde
							+" name=chkGroup" + iGroups + "  type=checkbox checked></td><td width=95%><input type=hidden name=hdnGroupID" + iGroups + " value=" + dr["groupid"].ToString() + ">" 
							+ dr["groupdesc"].ToString() + "</td></tr>";
					}
					else
					{
						this.litGroups.Text = this.litGroups.Text
							+"<tr height=25><td width=10><input  type=hidden size=2 name=AddGroup" + iGroups + "><input onclick=" + cde + "if(this.checked) {document.Form1.AddGroup" + iGroups + ".value='A'} else {document.Form1.AddGroup" + iGroups + ".value = ''}" +cde
							+" name=chkGroup" + iGroups + "  type=checkbox></td><td width=95%><input  type=hidden name=hdnGroupID" + iGroups + " value=" + dr["groupid"].ToString() + ">" 
							+ dr["groupdesc"].ToString() + "</td></tr>";
					}
				}
				else
				{
					// Without a security row no group starts checked and no AddGroup value is
					// preset.
					this.litGroups.Text = this.litGroups.Text
						+"<tr height=25><td width=10><input size=2  type=hidden name=AddGroup" + iGroups + "><input onclick=" + cde + "if(this.checked) {document.Form1.AddGroup" + iGroups + ".value='A'} else {document.Form1.AddGroup" + iGroups + ".value = ''}" +cde
						+" name=chkGroup" + iGroups + " type=checkbox></td><td width=95%><input  type=hidden name=hdnGroupID" + iGroups + " value=" + dr["groupid"].ToString() + ">" 
						+ dr["groupdesc"].ToString() + "</td></tr>";
				};
			}
			// The count shown matches the highest row number used in the generated field names.
			this.lblGrpCnt.Text = iGroups.ToString();
			dr.Close();
			this.litGroups.Text=this.litGroups.Text + "</table>";
		}

	}
}
