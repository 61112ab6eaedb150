/*
 * Lists the metrics from data_metrics in a grid grouped by MetricGroup, and deletes one first when
 * the query string asks for it. Page_Load inserts a heading row before each new group. SetItem
 * restyles grid items that carry the heading marker as full-width grey headings. The add button
 * clears a set of session keys and sends the user to metrics_add.aspx with the incoming userid.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for data_metrics.
	/// </summary>
	public class data_metrics : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.WebControls.DataGrid dg;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			string strSQL="";

			clsDatabaseStuff DataStuff = new clsDatabaseStuff();

			// The delete runs on any request with fn=delete, postbacks included. It runs before
			// the listing query, so the list built below no longer holds the deleted row. A
			// missing ID becomes an empty string through SqlText.
			if(Request["fn"] != null)
				if (Request["fn"] == "delete")
				{
					strSQL = "DELETE FROM data_metrics WHERE MetricID = '" + SqlText(Request["ID"]) + "'" ;
					DataStuff.ExecuteSQL(strSQL);
				}

			//show any status messages
			if(Request["fn"] != null) 
				if (Request["fn"] == "added")
					Response.Write("<script>alert('Metric added!')</script>");
		
			if(Request["fn"] != null) 
				if (Request["fn"] == "updated")
					Response.Write("<script>alert('Metric updated!')</script>");
	
			if(!IsPostBack )
			{

                strSQL = "select MetricID,MetricDesc,active,MetricGroup,MetricType,MetricValue, restricted ";
                strSQL = strSQL + "  from data_metrics where metrictype is not null order by MetricGroup,MetricDesc";

                DataSet ds = new DataSet();

                MySql.Data.MySqlClient.MySqlConnection myConnection = new MySql.Data.MySqlClient.MySqlConnection("Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD");                
                MySql.Data.MySqlClient.MySqlCommand myCommand = new MySql.Data.MySqlClient.MySqlCommand(strSQL,myConnection);
                MySql.Data.MySqlClient.MySqlDataAdapter myDataAdapter = new MySql.Data.MySqlClient.MySqlDataAdapter(myCommand);
                myDataAdapter.Fill(ds,"tmp");
                myConnection.Close();

                //group the dataset
                string strCurValue = "";
                string strLastValue = "";
                int intGrpCntr=1;

                DataRow MyRow;

                // Rows.Count is read on each pass, so it grows with every inserted heading, and i
                // is stepped past the row pushed down. With groups A, A, B, headings land at 0 and
                // 3 and the table ends with five rows. A first group whose name is empty or null
                // gets no heading, because it equals the starting strLastValue.
                for (int i=0;i<=ds.Tables[0].Rows.Count-1;i++)
                {
                    strCurValue = ds.Tables[0].Rows[i]["MetricGroup"].ToString();
                    if (strCurValue != strLastValue)
                    {
                        strLastValue = strCurValue;

                        MyRow = ds.Tables[0].NewRow();
		                MyRow["MetricGroup"] = ds.Tables[0].Rows[i]["MetricGroup"].ToString() + "<font>&nbsp;</font>";
                        // SetItem recognises heading rows by this marker text.
                        MyRow["MetricValue"] = "SubHead";
                        MyRow["MetricDesc"] = "SubHead";
                        ds.Tables[0].Rows.InsertAt(MyRow,i);
                        i=i+1;
                        intGrpCntr=intGrpCntr+1;

                    }
                }

                this.dg.DataSource = ds;
                dg.DataBind();
                ds.Dispose();   
            }

        }

		// escapes a value for use inside a quoted SQL literal
		private static string SqlText(string value)
		{
			if (value == null)
				return "";
			return MySql.Data.MySqlClient.MySqlHelper.EscapeString(value);
		}


		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// Handlers are attached before base.OnInit runs, so Page_Load is hooked up before the
			// Load event fires.
			InitializeComponent();
			base.OnInit(e);
		}
		
		#region Web Form Designer generated code

		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
		}
		#endregion
		#endregion

		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
            //clear any previous session data
            Session["name"] = "";
            Session["grp"] = "";
            Session["type"] = "";
            Session["dbtype"] = "";
            Session["svrname"] = "";
            Session["dbname"] = "";
            Session["uid"] = "";
            Session["pwd"] = "";
            Session["connstring"] = "";

            Response.Redirect("metrics_add.aspx?userid=" + Request["userid"]);
		}

        public void SetItem(object sender, DataGridItemEventArgs e)
        {
            // The bold label comes from the second cell. The first cell is stretched over seven
            // columns while cells 1 to 7 are hidden, so each grid row needs at least eight cells.
            if (e.Item.Cells[0].Text.Equals("SubHead")) 
            {
	            e.Item.BackColor = Color.FromName("#d2d2d2");
	            e.Item.Cells[0].Text="<b>" + e.Item.Cells[1].Text;
	            e.Item.Cells[0].Height = 24;
	            e.Item.Cells[0].Style.Add("border-bottom","1px solid black");
                e.Item.Cells[1].Visible = false;
                e.Item.Cells[2].Visible = false;
                e.Item.Cells[3].Visible = false;
                e.Item.Cells[4].Visible = false;
                e.Item.Cells[5].Visible = false;
                e.Item.Cells[6].Visible = false;
                e.Item.Cells[7].Visible = false;
                e.Item.Cells[0].ColumnSpan = 7;
            } 

        }

	}
}
