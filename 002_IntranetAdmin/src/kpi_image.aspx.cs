using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for kpi_image.
	/// </summary>
	public class kpi_image : System.Web.UI.Page
	{

		/// <summary>
		/// The response body is only a PNG gauge. It is drawn from the data_tmp_kpi row of the
		/// userid in the query string.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		

            string SQL = "";
            MySql.Data.MySqlClient.MySqlDataReader MyDataReader;
            string strAnd = "" + (char)34;

            clsDatabaseStuff DataStuff = new clsDatabaseStuff();

            //set license code
            ChartDirector.Chart.setLicenseCode("CHARTDIRECTOR_LICENSE_PLACEHOLDER");
         
            //get charting variables
            SQL="select UserID,KPIName,UpperLimit,Active,TargetGoal,CurrentVal, ";
            SQL+= "normalzonestart,normalzoneend, ";
            SQL+= "warningzonestart,warningzoneend,";
            SQL+= "dangerzonestart,dangerzoneend ";
            SQL+= "from data_tmp_kpi where UserID='" + SqlText(Request["userid"]) + "'";

            MyDataReader = DataStuff.FillDataReader(SQL);
            // Only the first matching row is used. With no row, Read returns false and the field
            // reads below throw.
            MyDataReader.Read();

            string strKPIName=MyDataReader["KPIName"].ToString();
            string strUpperLimit = MyDataReader["UpperLimit"].ToString();
            string strTargetGoal = MyDataReader["TargetGoal"].ToString();

            double dblCurrentVal = System.Convert.ToDouble(MyDataReader["CurrentVal"]);

            // Convert.ToInt64 throws on a NULL column, so every zone bound must be filled in.
            long lngNormalZoneStart = System.Convert.ToInt64(MyDataReader["normalzonestart"]);
            long lngNormalZoneEnd = System.Convert.ToInt64(MyDataReader["normalzoneend"]);

            long lngWarningZoneStart = System.Convert.ToInt64(MyDataReader["warningzonestart"]);
            long lngWarningZoneEnd = System.Convert.ToInt64(MyDataReader["warningzoneend"]);

            long lngDangerZoneStart = System.Convert.ToInt64(MyDataReader["dangerzonestart"]);
            long lngDangerZoneEnd = System.Convert.ToInt64(MyDataReader["dangerzoneend"]);
    
            MyDataReader.Close();

            double value1 = dblCurrentVal;

            // Create a AngularMeter object of size 220 x 115 pixels
            ChartDirector.AngularMeter m = new ChartDirector.AngularMeter(220, 115, ChartDirector.Chart.CColor(System.Drawing.Color.White), -1, 0);

            // The centre is (100,100), the radius 85, and the arc runs from -90 to 90 degrees,
            // which gives a half-circle meter.
            m.setMeter(100, 100, 85, -90, 90);
            double dblUpperLimit = Convert.ToDouble(strUpperLimit);
            double dblInterval = 0;
            // Major ticks are a quarter of the upper limit. Example: 200 gives labels 0, 50, 100,
            // 150, 200 and minor ticks every 25.
            dblInterval = Convert.ToDouble(dblUpperLimit) / 4;

            try
            {
                // A non-integer upper limit such as "200.5" makes Convert.ToInt64 throw. The
                // exception is caught, and setScale is skipped.
                m.setScale(0, Convert.ToInt64(strUpperLimit), dblInterval, dblInterval / 2, dblInterval);
            } 
            catch (Exception err)
            {

                string strErr = err.Message;
                string str="";
            
            }

            //add our color zones
            try
            {   
                    // Zones fill from radius 0 out to 85, the full meter face set above.
                    m.addZone(Convert.ToDouble(lngNormalZoneStart), Convert.ToDouble(lngNormalZoneEnd), 0, 85, 0xc7f4a8);
                    m.addZone(Convert.ToDouble(lngWarningZoneStart), Convert.ToDouble(lngWarningZoneEnd), 0, 85, 0xffffcc);
                
                    //add the red zone only if it has an end value
                    if (lngDangerZoneEnd != 0)                   
                        m.addZone(Convert.ToDouble(lngDangerZoneStart), Convert.ToDouble(lngDangerZoneEnd), 0, 85, 0xff6666);
            }
            catch (Exception err)
            {
                string strErr = err.Message;
            }


            m.addText(100, 60,"","Arial Bold",12,ChartDirector.Chart.TextColor,ChartDirector.Chart.Center); 


 
            // Set the meter label format to show the value using 8pt Arial Bold font
            m.setLabelFormat("<*font=Arial Bold,size=8*>{value}<*/font*>");
 

            // Add a text label at (156, 8) to display the meter value.
            m.addText(156, 8, m.formatValue(value1, "2"), "Arial", 8, 0xffffff).setBackground(0x000000, -1, -1);

            // Add a semi-transparent meter pointer at the specified value position.
            m.addPointer(value1, 0x40666699, 0);
   



            // The content type must match the PNG format passed to makeChart2.
            Response.ContentType = "image/png";
            Response.BinaryWrite(m.makeChart2(ChartDirector.Chart.PNG));

		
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
