namespace IntranetAdmin
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// Lists reports grouped by ReportGroup, with a heading row injected before each group. Delete
    /// and wizard-finish requests run first so the list already reflects them.
    /// </summary>
    public class data_reports : System.Web.UI.Page {
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.WebControls.DataGrid dg;

		private void Page_Load(object sender, System.EventArgs e)
		{
			string SQL="";
			clsDatabaseStuff db=new clsDatabaseStuff();

			
			//if delete then delete record
			if (Request["fn"] != null && Request["fn"] =="delete")
			{
				SQL = "DELETE FROM data_reports WHERE ReportID = '" + SqlText(Request["ReportID"]) + "'";
				db.ExecuteSQL(SQL);
			}

			//finish of the report wizard (reports_addRT3): its draft becomes a built report of the list, once
			if (Request["fn"] == "preview")
			{
				// The NOT EXISTS check stops a repeated fn=preview for the same workid from adding
				// a second row, because a report with the built URL (e.g. "r.aspx?workid=42")
				// already exists.
				SQL = "INSERT INTO data_reports(ReportType,ReportGroup,ReportName,ReportDesc,ReportURL,LastUpdated,Active,Restricted) SELECT 'Build',ReportGroup,ReportName,ReportDesc,CONCAT(ReportURL,'?workid=',WorkID),now(),Active,Restricted FROM data_tmp_reports t WHERE WorkID=@workid AND NOT EXISTS(SELECT 1 FROM data_reports WHERE ReportURL=CONCAT(t.ReportURL,'?workid=',t.WorkID))";
				db.ExecuteSQL(SQL, new MySql.Data.MySqlClient.MySqlParameter("@workid", "" + Request["workid"]));
			}

			//display added/changed messages
			if (Request["fn"] != null && Request["fn"] =="added") Response.Write("<script>alert('Report added!')</script>");
			if (Request["fn"] != null && Request["fn"] =="updated") Response.Write("<script>alert('Report updated!')</script>");


			//get list of reports
			if (!IsPostBack)
			{
				// Reports whose type starts with "c~" are left out. Ordering by reportgroup keeps
				// each group contiguous, and the heading insertion below relies on that.
				SQL = 
					"select reportid,reportgroup,reportname,reportdesc,reporturl,restricted,lastupdated,active from data_reports where reporttype Not LIKE 'c~%' order by reportgroup,reportname";

				DataSet myDS = new DataSet();
				MySql.Data.MySqlClient.MySqlConnection myConn = new MySql.Data.MySqlClient.MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");
				MySql.Data.MySqlClient.MySqlCommand myCommand = new MySql.Data.MySqlClient.MySqlCommand(SQL, myConn);
				MySql.Data.MySqlClient.MySqlDataAdapter myDataAdapter			= new MySql.Data.MySqlClient.MySqlDataAdapter(myCommand);

				myDataAdapter.Fill(myDS, "tmp");

				// close the SQL connection
				myConn.Close();


				string curgrp="";
				// This starting value makes the first row always open a group, unless its group is
				// literally "xxxx".
				string lastgrp = "xxxx";
				int  groupcntr=1;
				
				// loop thorugh the rows
				for (int i=0; i<= myDS.Tables[0].Rows.Count-1; i++) 
				{
					// get current group
					curgrp			= myDS.Tables[0].Rows[i]["ReportGroup"].ToString();
					
					// if new group add item for group column heading
					if (curgrp != lastgrp) 
					{
						lastgrp										= curgrp;			// save current group name

						DataRow dr2									= myDS.Tables[0].NewRow();
						dr2["ReportGroup"]							= myDS.Tables[0].Rows[i]["ReportGroup"].ToString() + "<font>&nbsp;</font>";
						// SetItem recognises heading rows by this marker in ReportDesc. A real
						// report whose description is exactly "SubHead" would render as a heading.
						dr2["ReportDesc"]							= "SubHead";         // row id - reportdesc column value = 'SubHead'
						// Inserting at i pushes the current data row to i+1, and the extra i++
						// skips past it. Example: rows A1,A2,B1 become H(A),A1,A2,H(B),B1.
						myDS.Tables[0].Rows.InsertAt(dr2,i);  // insert into resultset
						i++;														
						groupcntr++;
					}
				}

				this.dg.DataSource = myDS;
				this.dg.DataBind();

				
				myDS.Dispose();

			}

		}

	
		/// <summary>
		/// Turns marker rows into one grey full-width heading. It assumes the grid shows ReportDesc
		/// in cell 2 and the group in cell 1.
		/// </summary>
		public void SetItem(Object sender, DataGridItemEventArgs e) 
		{
			if (e.Item.Cells[2].Text.Equals("SubHead")) 
			{
				e.Item.BackColor = Color.FromName("#d2d2d2");
				e.Item.Cells[0].Text				= "<b>" + e.Item.Cells[1].Text ; 
				e.Item.Cells[0].Style.Add("border-bottom","1px solid black" );
	
				e.Item.Cells[1].Visible				= false;		
				e.Item.Cells[2].Visible				= false;		
				e.Item.Cells[3].Visible				= false;
				e.Item.Cells[4].Visible				= false;
				e.Item.Cells[5].Visible				= false;
				e.Item.Cells[6].Visible				= false;
				
				// Spans the 7 columns so the heading covers cells 1 to 6 hidden above.
				e.Item.Cells[0].ColumnSpan	=  7;		
			}

		}

		/// <summary>
		/// Doubles backslashes and single quotes for use inside a quoted MySQL literal, and turns
		/// null into "". Example: O'B\x becomes O''B\\x.
		/// </summary>
		private string SqlText(string value)
		{
			return ("" + value).Replace("\\","\\\\").Replace("'","''");
		}

		#region Web Form Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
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
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
		}
		#endregion

	

		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("reports_add.aspx?userid="+Request["userid"]);
		}


	}
}
