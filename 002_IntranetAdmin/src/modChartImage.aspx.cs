/*
 * Draws one user's temporary chart as a PNG image and writes it as the response. One settings row
 * from data_tmp_charts picks the chart: pie, stacked bar, side-by-side bar or line, by ChartType
 * and Direction. Pie slices come from data_tmp_chart_items, one row per slice. Bar and line series
 * come from data_tmp_chart_info, one row per series, each with comma-separated axis labels and
 * values. Each branch sets the content type, writes the image bytes and ends the response; any
 * other ChartType writes no image.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;

namespace IntranetAdmin
{
	public class modChartImage : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			ChartDirector.Chart.setLicenseCode("YOUR_LICENSE_CODE");
			
			//******* Get Chart Information ************
			string sql="";
			MySqlDataReader dr;
			string QuoteChar="" + (char)( 34 );
			clsDatabaseStuff ds=new clsDatabaseStuff();
			int groups=0;
			// The escaped userid is reused in every query below.
			string userId=MySqlHelper.EscapeString(Request["userid"] ?? "");
			
			sql="select ChartName,ChartType,3D,Direction,xAxisLabel,BarShape,YAxisLabel,Items, Groups from data_tmp_charts where UserID='" + userId + "'";
			
			dr=ds.FillDataReader(sql);
			// Only the first settings row for the user is read.
			dr.Read();
			string ChartName=dr["ChartName"].ToString();
			string ChartType=dr["ChartType"].ToString();
			string ThreeD=dr["3D"].ToString();
			string Direction=dr["Direction"].ToString();
			string xAxisLabel=dr["xAxisLabel"].ToString();
			string YAxisLabel=dr["YAxisLabel"].ToString();
			string BarShape=dr["BarShape"].ToString();
			// A missing Groups value becomes 0; groups is used only as the second argument of
			// addBarLayer2 in the side-by-side bar branch.
			if(dr["Groups"]==null || dr["Groups"]==DBNull.Value)
				groups=0;
			else
				groups=Convert.ToInt16(dr["Groups"]);
			// Items sizes the pie arrays and the initial axis label arrays.
			int Items=Convert.ToInt16(dr["Items"]);
			dr.Close();
			
			//*********************  Draw PIE Chart ******************************
			
			if (ChartType=="Pie")
			{
				sql="select chartid,pievalue,itemlabel,itemcolor from data_tmp_chart_items where userid = '" + userId + "'";
				dr=ds.FillDataReader(sql);
				// The item row count must not exceed Items, since count indexes these arrays;
				// fewer rows leave trailing entries at null and 0.
				string[] labels = new string[Items];
				int[] colors= new int[Items];
				double[] data = new double[Items];
				string pcolor="";
				int count=0;
				while( dr.Read())
				{
					labels[count] =  dr["ItemLabel"].ToString();
					pcolor=dr["itemcolor"].ToString();
					// Colours are stored as bare hex digits, so FF0000 parses to 0xFF0000, that is
					// 16711680; the hex style accepts no 0x or # prefix.
					colors[count]=int.Parse(pcolor,System.Globalization.NumberStyles.AllowHexSpecifier);
					data[count] = Convert.ToDouble(dr["PieValue"]);
					count++;
				}
				dr.Close();
				
				ChartDirector.PieChart c = new ChartDirector.PieChart(400, 330, ChartDirector.Chart.CColor(System.Drawing.Color.White)); 
				c.setPieSize(200, 130 , 90);
				c.addTitle("<*br*>" + ChartName + "",  "Arial Bold", 12); 
				
				if(ThreeD=="Y")
				{
					c.set3D(20);
					c.setLineColor(0xa8a8a8);
				}
				else
				{
					// A flat pie is centred 30 pixels lower than a 3D one, at y 160 instead of
					// 130.
					c.setPieSize(200, 160 , 90);
					c.setLineColor(0xffffff);
				}
				c.setLabelStyle().setBackground(0xffffc0, 0x000000);
				c.setLabelLayout(1, 0);				
				c.setLabelFormat("<*block,halign=left*><*font=Times New Roman Bold Italic,size=12,underline=1*>{label}<*/font*><*br*>US$ {value}K ({percent}%)");
				// The parsed colours are given to the slices in the order the item rows were read.
				c.setColors2(ChartDirector.Chart.DataColor, colors);
				c.addLegend(10, 40, true, "Arial", 8);				
				// This later call sets the label format that takes effect: value and percent in
				// Arial 8.
				c.setLabelFormat("<*block,halign=left*><*font=Arial,size=8*>{value}\n{percent}%<*/font*>");
				c.setData(data, labels);
				c.setExplode(0);				

				// Output the chart 
				Response.ContentType = "image/png";
				Response.BinaryWrite(c.makeChart2(ChartDirector.Chart.PNG));
				Response.End();
			}
				//*********************  Draw Bar Chart ******************************	
			
			else if (ChartType=="Bar")
				if (Direction=="HStacked" || Direction=="VStacked")
				{
					ChartDirector.XYChart c = new ChartDirector.XYChart(450, 370, ChartDirector.Chart.CColor(System.Drawing.Color.White)); 
					c.addTitle("<*br*>" + ChartName + "",  "Arial Bold", 12); 
					c.setPlotArea(50, 80, 335, 200, 0xeeeeee, 0xffffff);
					c.addLegend(50, 45, false, "Arial", 8).setBackground(ChartDirector.Chart.Transparent);
					c.yAxis().setTitle(YAxisLabel);
					c.xAxis().setTitle(xAxisLabel);				
					// Stack piles each info row's values on top of the previous series' values for
					// the same label.
					ChartDirector.BarLayer layer = c.addBarLayer2(ChartDirector.Chart.Stack, 0);
					layer.setDataLabelStyle();
					sql="select itemlabels,grouplabel,color,dataset from data_tmp_chart_info where userid = '" + userId + "'";
					dr=ds.FillDataReader(sql);
					string GroupLabel="";
					string[] ItemLabels = new string[Items];
					int Barcolor=0;
					while( dr.Read())
					{
						string a = dr["itemlabels"].ToString();
						// Each row replaces ItemLabels, so the axis labels come from the last row
						// read.
						ItemLabels = a.Split(',');
						
						GroupLabel=dr["grouplabel"].ToString();
						string barcolor=dr["color"].ToString();
						Barcolor=int.Parse(barcolor,System.Globalization.NumberStyles.AllowHexSpecifier);
						string b = dr["dataset"].ToString();
						string[] ni = b.Split(',');
						double[] di = new double[ni.Length];
						// A value list such as 10,20,5 becomes {10, 20, 5}; a non-numeric entry
						// throws here, unlike the side-by-side branch.
						for (int j = 0; j < ni.Length; j ++) di[j] =  Convert.ToDouble(ni[j]);
						layer.addDataSet(di, Barcolor, GroupLabel);
					}
					dr.Close();
					c.xAxis().setLabels(ItemLabels);
					if(BarShape == "S")
							layer.setBarShape(ChartDirector.Chart.SquareShape);
					else
						layer.setBarShape(ChartDirector.Chart.CircleShape);
					if(ThreeD == "Y")
						layer.set3D(10);
					// HStacked swaps the axes so bars run horizontally; VStacked keeps them
					// vertical.
					if(Direction=="HStacked")
						c.swapXY(true);
					layer.setAggregateLabelStyle();
                
					// Save the chart		      
					Response.ContentType = "image/png";
					Response.BinaryWrite(c.makeChart2(ChartDirector.Chart.PNG));
					Response.End();
				}
				else if(ChartType=="Bar" && Direction!="HStacked" && Direction!="VStacked")
				{
					ChartDirector.XYChart c = new ChartDirector.XYChart(420, 350, ChartDirector.Chart.CColor(System.Drawing.Color.White)); 
					c.addTitle("<*br*>" + ChartName + "",  "Arial Bold", 12); 
					c.setPlotArea(50, 80, 330, 180, 0xeeeeee, 0xffffff);
					c.addLegend(50, 45, false, "Arial", 8).setBackground(ChartDirector.Chart.Transparent);
					c.yAxis().setTitle(YAxisLabel);
					c.xAxis().setTitle(xAxisLabel);				
					// Side places each info row's series next to the others for each label.
					ChartDirector.BarLayer layer = c.addBarLayer2(ChartDirector.Chart.Side,groups);


					sql="select itemlabels,grouplabel,color,dataset from data_tmp_chart_info where userid = '" + userId + "'";
					dr=ds.FillDataReader(sql);
					string GroupLabel="";
					string[] ItemLabels = new string[Items];
					int Barcolor=0;
					while( dr.Read())
					{
						string a = dr["itemlabels"].ToString();
						ItemLabels = a.Split(',');
						
						GroupLabel=dr["grouplabel"].ToString();
						string barcolor=dr["color"].ToString();
						Barcolor=int.Parse(barcolor,System.Globalization.NumberStyles.AllowHexSpecifier);
						string b = dr["dataset"].ToString();
						string[] ni = b.Split(',');
						double[] di = new double[ni.Length];
						for (int j = 0; j < ni.Length; j ++) 
						{
							// A value that fails to convert stays 0, so the series keeps its full
							// length.
							try
							{
								di[j] =  Convert.ToDouble(ni[j]);
							}	
							catch(Exception di_Error)
							{
								string strerror=di_Error.Message;
						  }
						}
						layer.addDataSet(di, Barcolor, GroupLabel);
					}
					dr.Close();
					c.xAxis().setLabels(ItemLabels);
					if(BarShape == "S") 
						layer.setBarShape(ChartDirector.Chart.SquareShape);
					else
						layer.setBarShape(ChartDirector.Chart.CircleShape);
					// The overlap ratio is set only for flat bars.
					if(ThreeD == "Y")
						layer.set3D(10);
					else
						layer.setOverlapRatio(0.1);
					// Only Direction H draws horizontal bars; any other non-stacked value keeps
					// them vertical.
					if(Direction=="H")
						c.swapXY(true);					
					layer.setAggregateLabelStyle();
					// Save the chart		      
					Response.ContentType = "image/png";
					Response.BinaryWrite(c.makeChart2(ChartDirector.Chart.PNG));
					Response.End();
				}
			
					
			// This test stands apart from the Bar chain, but a Bar branch has already ended the
			// response before it is reached.
			if (ChartType=="Line")
			{
				ChartDirector.XYChart c = new ChartDirector.XYChart(420, 350, ChartDirector.Chart.CColor(System.Drawing.Color.White)); 
				c.addTitle("<*br*>" + ChartName + "",  "Arial Bold", 12); 
				c.setPlotArea(50, 80, 420, 180, 0xeeeeee, 0xffffff);
				// This later call takes effect, giving a 350 by 220 area with a white background
				// and light grey horizontal grid lines.
				c.setPlotArea(50, 80, 350, 220, 0xffffff, -1, -1,0xc0c0c0,-1);
				c.addLegend(50, 45, false, "Arial", 8).setBackground(ChartDirector.Chart.Transparent);
				c.yAxis().setTitle(YAxisLabel);
				c.xAxis().setTitle(xAxisLabel);
				sql="select itemlabels,grouplabel,color,dataset from data_tmp_chart_info where userid = '" + userId + "'";
				dr=ds.FillDataReader(sql);
				// Flat series all go into this shared layer; in 3D mode each series gets its own
				// layer instead, and this one stays empty.
				ChartDirector.LineLayer layer = c.addLineLayer();
				string GroupLabel="";
				string[] ItemLabels = new string[Items];
				int Linecolor=0;
				while( dr.Read())
				{
					string a = dr["itemlabels"].ToString();
					ItemLabels = a.Split(',');
					GroupLabel=dr["grouplabel"].ToString();
					
					string linecolor=dr["color"].ToString();
					Linecolor=int.Parse(linecolor,System.Globalization.NumberStyles.AllowHexSpecifier);
					string b = dr["dataset"].ToString();
					string[] ni = b.Split(',');
					double[] di = new double[ni.Length];
					for (int j = 0; j < ni.Length; j ++) di[j] =  Convert.ToDouble(ni[j]);
					if(ThreeD=="Y")
					{
						ChartDirector.LineLayer layer_3d=c.addLineLayer(di, Linecolor, GroupLabel);
						layer_3d.set3D(15);
						// The 3D plot area starts lower, at y 120, and is set again for each
						// series row.
						c.setPlotArea(50, 120, 330, 180,0xffffff, -1, -1,0xc0c0c0,-1);
					}
					else
						layer.addDataSet(di, Linecolor, GroupLabel).setDataSymbol(ChartDirector.Chart.SquareSymbol,7);
				}
				dr.Close();
				// As in the bar branches, the axis labels are those of the last series row read.
				c.xAxis().setLabels(ItemLabels);
				// Save the chart
				Response.ContentType = "image/png";
				Response.BinaryWrite(c.makeChart2(ChartDirector.Chart.PNG));
				Response.End();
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
