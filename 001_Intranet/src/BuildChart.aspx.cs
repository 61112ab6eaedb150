/*
 * Renders one chart, whose settings are stored as a row of the data_charts table, as a PNG image
 * written straight into the HTTP response. Page_Load reads that row by the ChartID request value,
 * then branches on ChartType to build a pie, stacked bar, side-by-side bar or line chart with
 * ChartDirector. Each branch takes its values from the main database through
 * clsDatabaseStuff.FillDataReader, or from RTQuery over an OLE DB connection built from ConnString
 * when RTQuery is not empty. Series colours and names always come from the main tables. Every
 * chart branch finishes with Response.End, and OnInit attaches Page_Load to the Load event.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data;
using MySql.Data.MySqlClient;
using System.Data.OleDb;
using System.Data.SqlClient;



namespace Intranet
{
	/// <summary>
	/// Has no fields, so every request loads its settings and data again and builds its chart from
	/// scratch.
	/// </summary>
	public class BuildChart : System.Web.UI.Page
	{

		/// <summary>
		/// Reads the settings row, closes that reader, then runs at most one chart branch, chosen
		/// by ChartType and Direction; a ChartType other than Pie, Bar or Line writes no image.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			ChartDirector.Chart.setLicenseCode("YOUR-CHARTDIRECTOR-LICENSE-CODE");
			string query="";
			MySqlDataReader myreader;
			clsDatabaseStuff myclass = new clsDatabaseStuff();
			int Groups=0;	

			int requestedChartId;
			// TryParse leaves 0 when ChartID is missing or not a number, so the settings query
			// then asks for chart 0.
			int.TryParse(Request["ChartID"], out requestedChartId);
			query = "select ChartID,ChartName,ChartType,3D,BarShape,Direction,xAxisLabel,YAxisLabel,Items,Groups,LastUpdated,RTQuery,ConnString from data_charts where chartid=" + requestedChartId ;
			myreader = myclass.FillDataReader(query);
			myreader.Read();
			string ChartID = myreader["ChartID"].ToString();
			string ChartName = myreader["ChartName"].ToString();
			string ChartType = myreader["ChartType"].ToString();
			string ThreeD = myreader["3D"].ToString();
			string BarShape = myreader["BarShape"].ToString();
			string Direction = myreader["Direction"].ToString();
			string xAxisLabel = myreader["xAxisLabel"].ToString();
			string YAxisLabel = myreader["YAxisLabel"].ToString();
			// The time stamped into every title is the server clock at render time; the stored
			// LastUpdated column is selected but not read.
			string LastUpdated = Convert.ToString(System.DateTime.Now);
			string RTQuery = myreader["RTQuery"].ToString();
			string ConnString = myreader["ConnString"].ToString();
			// A null Groups column becomes 0; the value is only used as the second argument of
			// addBarLayer2 in the side-by-side bar branch.
			if (myreader["Groups"] == null || myreader["Groups"] == DBNull.Value)
				Groups = 0 ;
			else
				Groups = Convert.ToInt16(myreader["Groups"]);

			// Items sizes the pie arrays and the label arrays, and sets how many live rows each
			// live series reads; Convert.ToInt16 needs it to fit in a short.
			int Items = Convert.ToInt16(myreader["Items"]);
			// Closed before any branch runs, because every branch opens new readers through the
			// same helper.
			myreader.Close();


			/***************PIE CHART*******************/
			if (ChartType == "Pie") /**************PIE CHART********************************/
			{
				// These three arrays stay at Items entries: more source rows than Items raise
				// IndexOutOfRangeException, while fewer leave null labels, zero values and zero
				// colours at the end.
				string [] Labels = new string [Items];
				int[] Colors = new int[Items];
				double[] data = new double[Items] ;
				int I = 0 ;
				
				// A non-empty RTQuery switches the slice labels and values to a live query on
				// another data source.
				if (RTQuery != "")
				{
					query = RTQuery;
					OleDbConnection conn = new OleDbConnection ();
					OleDbCommand Command = new OleDbCommand();
					// ConnString is stored with ~ where backslashes belong, so a~b becomes a\b
					// before the connection opens.
					string SConnect = ConnString.Replace("~","\\");
					conn.ConnectionString = SConnect;
			
					try
					{
						conn.Open();
						Command.Connection = conn;
						Command.CommandText = query;
						OleDbDataReader myReaderRT;
						// CloseConnection makes closing the reader also close conn, so the Close
						// call after it finds the connection already shut.
						myReaderRT = Command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
						while (myReaderRT.Read())
						{
							// Live rows are read by position: column 2 is the slice label and
							// column 3 its value; columns 0 and 1 are not used here.
							Labels[I] = myReaderRT[2].ToString();
							data[I] = Convert.ToDouble(myReaderRT[3].ToString());
							I = I + 1 ;
						}
						myReaderRT.Close();
						conn.Close();
						// Colours still come from data_chart_items, in the order the rows are
						// returned, and are matched to the live slices only by position.
						query = "select itemcolor from data_chart_items where chartid = " + ChartID;
						myreader = myclass.FillDataReader(query);

						I=0;
						while (myreader.Read())
						{
							string kolor = myreader["itemcolor"].ToString();
							
							// The colour column holds hex digits, so for example "FF0000" parses
							// to 16711680.
							Colors[I] = int.Parse(kolor,System.Globalization.NumberStyles.HexNumber);
							I=I+1;
						}
						myreader.Close();

					}
					catch (Exception ex)
					{
						// Any failure in the live read ends up here with only its message kept, so
						// the chart still renders with whatever labels, values and colours were
						// filled before the failure.
						string error = "" + ex.Message;
					}
				}
				else
				{

					// Without RTQuery, each data_chart_items row of the chart is one slice with
					// its own label, value and colour.
					query = "select chartid,pievalue,itemlabel,itemcolor from data_chart_items where chartid = " + ChartID;
					myreader = myclass.FillDataReader(query);

					I=0;
					while (myreader.Read())
					{
						Labels[I] = myreader["ItemLabel"].ToString();
						string t = myreader["itemcolor"].ToString();
						Colors[I] = int.Parse(t,System.Globalization.NumberStyles.HexNumber);
						data[I] = Convert.ToDouble(myreader["PieValue"]);
						I=I+1;

					}
					myreader.Close();
				}

				// Both pie settings below centre the pie at 250, half the 500-pixel width, with a
				// radius of 90.
				ChartDirector.PieChart c = new ChartDirector.PieChart(500,330,ChartDirector.Chart.CColor(Color.Beige));

				
				c.setPieSize(250,150,90);
				c.addTitle("<*center*><*font=Arial Bold ,size=13,color=2e2985*> "+ChartName +" <*font=Arial ,size=8,color=000000*><*BR*>Last Updated: " + LastUpdated + "<*BR*>");
				

				// Only the exact value "Y" gives a 3D pie; any other value, including an empty
				// one, draws a flat pie.
				if (ThreeD == "Y")
				{
					c.set3D(20);
					c.setLineColor(0XA8AA98);
				}
				else
				{
					c.setPieSize(250,150,90);
					c.setLineColor(0xFFFFFF);

				}

				//yellow background around data labels
				c.setLabelStyle().setBackground(0xFFFF80,0);
				//fancy label
				c.setLabelLayout(1,0);
				c.setLabelFormat("<*block,halign=left*><*font=Times New Roman Bold Italic,size=12,underline=1*>{label}<*/font*><*br*>US$ {value}K ({percent}%)");
				
				// With DataColor, the palette entries are taken in order, so slice i is drawn in
				// Colors[i].
				c.setColors2(ChartDirector.Chart.DataColor,Colors);
				c.addLegend(50,70,true,"Arial",8);


				// The label format applied when the chart is drawn shows the raw value and its
				// percentage on two lines.
				c.setLabelFormat("<*block,halign=left*><*font=Arial,size=8*>{value}\n{percent}%<*/font*>");
				c.setData(data,Labels);
				c.setExplode(0);
				
				// The response carries only the PNG bytes, and Response.End stops the request, so
				// none of the later branches run for a pie.
				Response.ContentType="image/png";
				Response.BinaryWrite(c.makeChart2(ChartDirector.Chart.PNG));
				Response.End();
			}

			/**************BAR CHART******************/
			if (ChartType == "Bar")
			{
				// Direction HStacked or VStacked selects stacked bars; any other Direction falls
				// to the side-by-side branch further down.
				if (Direction == "HStacked" || Direction == "VStacked")
				{
					/*************STACKED BAR CHART****************/
					ChartDirector.XYChart c = new ChartDirector.XYChart(500,330,ChartDirector.Chart.CColor(Color.Beige),-1,0);
					c.addTitle("<*BR*><*center*><*font=Arial Bold ,size=13,color=2e2985*> "+ChartName +" <*font=Arial ,size=8,color=000000*><*BR*>Last Updated: " + LastUpdated + "<*BR*>");
					c.setPlotArea(50,80,400,180,0XEEEEEE,0xFFFFFF);
					
					c.yAxis().setTitle(YAxisLabel);
					c.xAxis().setTitle(xAxisLabel);
					
					// Add a stacked bar layer
					ChartDirector.BarLayer layer = c.addBarLayer2(ChartDirector.Chart.Stack,0);
					layer.setDataLabelStyle();
					
					//get results for this query from database
					query = "select chartid,itemlabels,grouplabel,color,dataset from data_chart_info where chartid = " + ChartID;
					// Opened before the live check: the live path closes it at once and reopens
					// the same query after the live read, while the stored path reads it directly.
					myreader = myclass.FillDataReader(query);

					string groupLabel = "";
					// This array is a placeholder that is always replaced by the labels split from
					// a comma string below.
					string[] labels = new string[Items];
					ArrayList itemlabelsal = new ArrayList();
					ArrayList groupLabelsal = new ArrayList();
					ArrayList set1al = new ArrayList();
					ArrayList set2al = new ArrayList();
					ArrayList set3al = new ArrayList();
					ArrayList set4al = new ArrayList();
					ArrayList set5al = new ArrayList();
					
					int colour = 0;

					if (RTQuery != "")
					{
						myreader.Close();
						query = RTQuery;
						OleDbConnection conn = new OleDbConnection ();
						OleDbCommand Command = new OleDbCommand();
						string SConnect = ConnString.Replace("~","\\");
						conn.ConnectionString = SConnect;
			
						try
						{
							conn.Open();
							Command.Connection = conn;
							Command.CommandText = query;
							OleDbDataReader myReaderRT;
							myReaderRT = Command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
							while (myReaderRT.Read())
							{
								// Live rows are read by position: column 2 is the x label, column
								// 3 the first series, and columns 4 to 8 five more series, so
								// there are at most six series.
								set1al.Add(myReaderRT[4].ToString());
								set2al.Add(myReaderRT[5].ToString());
								set3al.Add(myReaderRT[6].ToString());
								set4al.Add(myReaderRT[7].ToString());
								set5al.Add(myReaderRT[8].ToString());
								itemlabelsal.Add(myReaderRT[2].ToString());
								groupLabelsal.Add(myReaderRT[3].ToString());
							}
							myReaderRT.Close();
							conn.Close();
							//end open Realtime connection

							string tempLabels = "";
							//convert labels into array
							for ( int count=0;count<= (itemlabelsal.Count)-1;count++)
							{
								tempLabels = tempLabels + itemlabelsal[count] + ",";
							}
							// With no live rows tempLabels is empty, Substring(0, -1) throws
							// ArgumentOutOfRangeException, and the catch below ends the live read.
							tempLabels = tempLabels.Substring(0,(tempLabels.Length)-1);
							labels = tempLabels.Split(',');	
				
							query = "select chartid,itemlabels,grouplabel,color,dataset from data_chart_info where chartid = " + ChartID;
							myreader = myclass.FillDataReader(query);

							// mycounter links the nth data_chart_info row to the nth live column:
							// row 0 takes column 3, row 1 takes column 4, and so on up to row 5,
							// which takes column 8.
							int mycounter=0;
							while (myreader.Read())
							{
						
								groupLabel = myreader["grouplabel"].ToString();
								string kolor = myreader["color"].ToString();
								colour = int.Parse(kolor,System.Globalization.NumberStyles.HexNumber);
								/******** LOOP for data for this row************/
							
								string tempData = "";
						
								//get data and create array of results for this row - array is called data
								for (int j = 0; j<=Items-1;j++)
								{
									// From the seventh info row onward no case matches, tempData
									// stays empty, and the Substring call that trims it throws.
									if (mycounter == 0)
									{
										tempData = tempData + groupLabelsal[j] + ",";	
									}
									if (mycounter == 1)
										tempData = tempData + set1al[j] + ",";	
									if (mycounter == 2)
										tempData = tempData + set2al[j] + ",";	
									if (mycounter == 3)
										tempData = tempData + set3al[j] + ",";	
									if (mycounter == 4)
										tempData = tempData + set4al[j] + ",";	
									if (mycounter == 5)
										tempData = tempData + set5al[j] + ",";	

								}
						
								// Drops the trailing comma, so "3,5,7," becomes "3,5,7" and then
								// splits into three values.
								tempData = tempData.Substring(0,(tempData.Length)-1);
								string [] data = tempData.Split(',');
								double[] data1 = new double[data.Length] ;

								for (int i=0;i<data.Length;i++)
								{
									//convert string data into numbers
									data1[i] = System.Convert.ToDouble(data[i]);
								}
						
						
								// Add the given data to the stacked bar layer
								layer.addDataSet (data1, colour, groupLabel);
								// Moves to the next live column for the next info row, so the
								// order of the info rows decides which column each series name and
								// colour is paired with.
								mycounter=mycounter+1;
							}
							myreader.Close();
						}
						catch (Exception ex)
						{
							string error = "" + ex.Message;
						}
					}
					else
					{

						// Each stored row is one series with its own comma-separated dataset;
						// every row also overwrites labels, so the x labels shown are those of the
						// last row.
						while (myreader.Read())
						{
							/****get data for labels in horizontal******/
							string itemlabels = myreader["itemlabels"].ToString();
							labels = itemlabels.Split(',');
							groupLabel = myreader["grouplabel"].ToString();
							string kolor = myreader["color"].ToString();
							colour = int.Parse(kolor,System.Globalization.NumberStyles.HexNumber);
						
							/******** LOOP for data for this row************/
							string data = myreader["dataset"].ToString();
							string [] data3 = data.Split(',');

							double[] data4 = new double[data3.Length] ;
							for (int i=0;i<data3.Length;i++)
							{
								//convert string data into numbers
								data4[i] = System.Convert.ToDouble(data3[i]);
							}
						
						
							// Add the given data to the stacked bar layer
							layer.addDataSet (data4, colour, groupLabel);
						}
						myreader.Close();
					}

					// Set after all series are added, using whichever labels array the chosen path
					// left behind.
					c.xAxis().setLabels(labels);

					// Only "S" gives square bars; every other value, including empty, gives
					// circle-shaped bars.
					if (BarShape == "S")
						layer.setBarShape(ChartDirector.Chart.SquareShape);
					else
						layer.setBarShape(ChartDirector.Chart.CircleShape);

					// In 3D the legend sits at y 45 rather than 75, and bars get a depth of 10.
					if (ThreeD == "Y")
					{
						layer.set3D(10);
						c.addLegend(50, 45, false, "Arial", 8).setBackground(ChartDirector.Chart.Transparent);
					}
					else
					{
						c.addLegend(50, 75, false, "Arial", 8).setBackground(ChartDirector.Chart.Transparent);
						layer.set3D(0);
					}
					
					// Only HStacked swaps the axes so bars run sideways; VStacked keeps them
					// vertical.
					if (Direction == "HStacked")
						c.swapXY(true);

					layer.setAggregateLabelStyle();		
					Response.ContentType="image/png";
					Response.BinaryWrite(c.makeChart2(ChartDirector.Chart.PNG));
					Response.End();
				}
			

				/*************BAR CHART****************/
				if (Direction != "HStacked" && Direction != "VStacked")
				{
					ChartDirector.XYChart c = new ChartDirector.XYChart(500,330,ChartDirector.Chart.CColor(Color.Beige),-1,0);
					c.addTitle("<*BR*><*center*><*font=Arial Bold ,size=13,color=2e2985*> "+ChartName +" <*font=Arial ,size=8,color=000000*><*BR*>Last Updated: " + LastUpdated + "<*BR*>");
					// With more than four items the plot area shrinks from 180 to 130 pixels high,
					// leaving room for the x labels, which are turned 45 degrees below.
					if (Items > 4)
						c.setPlotArea(50,100,400,130,0xeeeeee,0xffffff);
					else
						c.setPlotArea(50,100,400,180,0xeeeeee,0xffffff);
					
					if (Items > 4)
						c.xAxis().setLabelStyle("Verdana Bold",10,ChartDirector.Chart.CColor(Color.Black)).setFontAngle(45);
					c.yAxis().setTitle(YAxisLabel);
					c.xAxis().setTitle(xAxisLabel);
					
					// Add a multi-bar layer
					ChartDirector.BarLayer layer = c.addBarLayer2(ChartDirector.Chart.Side,Groups);
					

					string groupLabel = "";
					string[] labels = new string[Items];
					ArrayList itemlabelsal = new ArrayList();
					ArrayList groupLabelsal = new ArrayList();
					ArrayList set1al = new ArrayList();
					ArrayList set2al = new ArrayList();
					ArrayList set3al = new ArrayList();
					ArrayList set4al = new ArrayList();
					ArrayList set5al = new ArrayList();

					int colour = 0;

					//get results for this query from database
					if (RTQuery != "")
					{
						// No reader was opened before this check in the side-by-side branch, so
						// the live path starts reading right away.
						query = RTQuery;
						OleDbConnection conn = new OleDbConnection ();
						OleDbCommand Command = new OleDbCommand();
						string SConnect = ConnString.Replace("~","\\");
						conn.ConnectionString = SConnect;
			
						try
						{
							conn.Open();
							Command.Connection = conn;
							Command.CommandText = query;
							OleDbDataReader myReaderRT;
							myReaderRT = Command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
							while (myReaderRT.Read())
							{
								set1al.Add(myReaderRT[4].ToString());
								set2al.Add(myReaderRT[5].ToString());
								set3al.Add(myReaderRT[6].ToString());
								set4al.Add(myReaderRT[7].ToString());
								set5al.Add(myReaderRT[8].ToString());
								itemlabelsal.Add(myReaderRT[2].ToString());
								groupLabelsal.Add(myReaderRT[3].ToString());
							}
							myReaderRT.Close();
							conn.Close();
							//end open Realtime connection

							string tempLabels = "";
							//convert labels into array
							for ( int count=0;count<= (itemlabelsal.Count)-1;count++)
							{
								tempLabels = tempLabels + itemlabelsal[count] + ",";
							}
							tempLabels = tempLabels.Substring(0,(tempLabels.Length)-1);
							labels = tempLabels.Split(',');	
				
				
							// Same pairing as in the stacked branch: the nth info row supplies the
							// name and colour for the nth live column.
							query = "select chartid,itemlabels,grouplabel,color,dataset from data_chart_info where chartid = " + ChartID;
							myreader = myclass.FillDataReader(query);

							int mycounter=0;
							while (myreader.Read())
							{
						

								groupLabel = myreader["grouplabel"].ToString();
								string kolor = myreader["color"].ToString();
								colour = int.Parse(kolor,System.Globalization.NumberStyles.HexNumber);
								/******** LOOP for data for this row************/
							
								string tempData = "";
						
								//get data and create array of results for this row - array is called data
								for (int j = 0; j<=Items-1;j++)
								{
									if (mycounter == 0)
										tempData = tempData + groupLabelsal[j] + ",";	
									if (mycounter == 1)
										tempData = tempData + set1al[j] + ",";	
									if (mycounter == 2)
										tempData = tempData + set2al[j] + ",";	
									if (mycounter == 3)
										tempData = tempData + set3al[j] + ",";	
									if (mycounter == 4)
										tempData = tempData + set4al[j] + ",";	
									if (mycounter == 5)
										tempData = tempData + set5al[j] + ",";	
								}
								/****END LOOP***********/
						
								tempData = tempData.Substring(0,(tempData.Length)-1);
								string [] data = tempData.Split(',');
								double[] data1 = new double[data.Length] ;

								for (int i=0;i<data.Length;i++)
								{
									//convert string data into numbers
									data1[i] = System.Convert.ToDouble(data[i]);
								}
						
						
								// Add the data set to the multi-bar layer
								layer.addDataSet (data1, colour, groupLabel);
								mycounter=mycounter+1;
							}
							myreader.Close();
						}
						catch (Exception ex)
						{
							string error = "" + ex.Message;
						}
					}
					else
					{

						// Only the stored path opens the data_chart_info query here; the live path
						// opened its own copy after the live read.
						query = "select chartid,itemlabels,grouplabel,color,dataset from data_chart_info where chartid = " + ChartID;
						myreader = myclass.FillDataReader(query);

						while (myreader.Read())
						{
							/****get data for labels in horizontal******/
							string itemlabels = myreader["itemlabels"].ToString();
							labels = itemlabels.Split(',');
					
							groupLabel = myreader["grouplabel"].ToString();
							string kolor = myreader["color"].ToString();
							colour = int.Parse(kolor,System.Globalization.NumberStyles.HexNumber);
						
							/******** LOOP for data for this row************/
							string data = myreader["dataset"].ToString();
							string [] data3 = data.Split(',');

							double[] data4 = new double[data3.Length] ;
							for (int i=0;i<data3.Length;i++)
							{
								//convert string data into numbers
								data4[i] = System.Convert.ToDouble(data3[i]);
							}
						
						
							// Add the data set to the multi-bar layer
							layer.addDataSet (data4, colour, groupLabel);
						}
						myreader.Close();
					}

					// Set once all series are in place; for stored data these are the last row's
					// item labels.
					c.xAxis().setLabels(labels);

					if (BarShape == "S")
						layer.setBarShape(ChartDirector.Chart.SquareShape);
					else
						layer.setBarShape(ChartDirector.Chart.CircleShape);

					// 3D gives bars a depth of 10 and moves the legend up to y 65; flat bars get
					// an overlap ratio of 0.1 as well.
					if (ThreeD == "Y")
					{
						layer.set3D(10);
						c.addLegend(50, 65, false, "Arial", 8).setBackground(ChartDirector.Chart.Transparent);
					}
					else
					{
						layer.set3D(0);
						c.addLegend(50, 75, false, "Arial", 8).setBackground(ChartDirector.Chart.Transparent);
						layer.setOverlapRatio(0.1);
					}
					
					// In this branch only Direction "H" swaps the axes; every other value draws
					// vertical bars.
					if (Direction == "H")
						c.swapXY(true);

					layer.setAggregateLabelStyle();		
					Response.ContentType="image/png";
					Response.BinaryWrite(c.makeChart2(ChartDirector.Chart.PNG));
					Response.End();
				}
			}
			
			/*************LINE CHART ****************/
			if (ChartType == "Line")
			{
				//Line graph
				ChartDirector.XYChart c = new ChartDirector.XYChart(500,330,ChartDirector.Chart.CColor(Color.Beige),-1,0);
				c.addTitle("<*BR*><*center*><*font=Arial Bold ,size=13,color=2e2985*> "+ChartName +" <*font=Arial ,size=8,color=000000*><*BR*>Last Updated: " + LastUpdated + "<*BR*>");
				c.setPlotArea(50,80,400,180,0xEEEEEE,0xF2ECBD);
				c.setPlotArea(50,80,400,180,0xFFFFFF,-1,-1,0xC0C0C0,-1);
				// The legend sits at y 55, above the plot area, which starts at y 80.
				c.addLegend(50, 55, false, "Arial", 8).setBackground(ChartDirector.Chart.Transparent);
					
				c.yAxis().setTitle(YAxisLabel);
				c.xAxis().setTitle(xAxisLabel);

				//get results for this query from database
				query = "select chartid,itemlabels,grouplabel,color,dataset from data_chart_info where chartid = " + ChartID;
				// For a line chart the info query is opened before the live check, so the live
				// path closes it first and reopens it after reading.
				myreader = myclass.FillDataReader(query);
				// This shared layer receives every series in flat mode; in 3D mode each series
				// gets its own layer instead, and this one stays empty.
				ChartDirector.LineLayer layer = c.addLineLayer();

				string groupLabel = "";
				string[] labels = new string[Items];
				ArrayList itemlabelsal = new ArrayList();
				ArrayList groupLabelsal = new ArrayList();
				ArrayList set1al = new ArrayList();
				ArrayList set2al = new ArrayList();
				ArrayList set3al = new ArrayList();
				ArrayList set4al = new ArrayList();
				ArrayList set5al = new ArrayList();
				int colour = 0;
				if (RTQuery != "")
				{
					myreader.Close();
					query = RTQuery;
					OleDbConnection conn = new OleDbConnection ();
					OleDbCommand Command = new OleDbCommand();
					string SConnect = ConnString.Replace("~","\\");
					conn.ConnectionString = SConnect;
			
					try
					{
						conn.Open();
						Command.Connection = conn;
						Command.CommandText = query;
						OleDbDataReader myReaderRT;
						myReaderRT = Command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
						while (myReaderRT.Read())
						{
							set1al.Add(myReaderRT[4].ToString());
							set2al.Add(myReaderRT[5].ToString());
							set3al.Add(myReaderRT[6].ToString());
							set4al.Add(myReaderRT[7].ToString());
							set5al.Add(myReaderRT[8].ToString());
							itemlabelsal.Add(myReaderRT[2].ToString());
							groupLabelsal.Add(myReaderRT[3].ToString());
						}
						myReaderRT.Close();
						conn.Close();
						//end open Realtime connection

						string tempLabels = "";
						//convert labels into array
						for ( int count=0;count<= (itemlabelsal.Count)-1;count++)
						{
							tempLabels = tempLabels + itemlabelsal[count] + ",";
						}
						tempLabels = tempLabels.Substring(0,(tempLabels.Length)-1);
						labels = tempLabels.Split(',');	
				
						query = "select chartid,itemlabels,grouplabel,color,dataset from data_chart_info where chartid = " + ChartID;
						myreader = myclass.FillDataReader(query);

						// Same row-to-column pairing as the bar branches: info row n names and
						// colours live column n + 3.
						int mycounter =0;
						while (myreader.Read())
						{
						
							groupLabel = myreader["grouplabel"].ToString();
							string kolor = myreader["color"].ToString();
							colour = int.Parse(kolor,System.Globalization.NumberStyles.HexNumber);
							/******** LOOP for data for this row************/
							
							string tempData = "";
						
							//get data and create array of results for this row - array is called data
							for (int j = 0; j<=Items-1;j++)
							{
								if (mycounter == 0)
									tempData = tempData + groupLabelsal[j] + ",";
								if (mycounter == 1)
									tempData = tempData + set1al[j] + ",";
								if (mycounter == 2)
									tempData = tempData + set2al[j] + ",";
								if (mycounter == 3)
									tempData = tempData + set3al[j] + ",";
								if (mycounter == 4)
									tempData = tempData + set4al[j] + ",";
								if (mycounter == 5)
									tempData = tempData + set5al[j] + ",";

							}
						
							tempData = tempData.Substring(0,(tempData.Length)-1);
							string [] data = tempData.Split(',');
							double[] data1 = new double[data.Length] ;

							for (int i=0;i<data.Length;i++)
							{
								//convert string data into numbers
								data1[i] = System.Convert.ToDouble(data[i]);
							}

							// In 3D each series becomes its own layer with depth 15, and the plot
							// area is set again to start at y 120 and be 140 pixels high.
							if (ThreeD == "Y")
							{
								c.addLineLayer(data1, colour,groupLabel).set3D(15);
								c.setPlotArea(50,120,400,140,0xFFFFFF,-1,-1,0xC0C0C0,-1);
							}
							else
							{
								// Flat series share one layer and mark each point with a 7-pixel
								// square symbol.
								layer.addDataSet(data1, colour, groupLabel).setDataSymbol(ChartDirector.Chart.SquareSymbol , 7);
							}
							mycounter = mycounter + 1;
						}
						myreader.Close();
					}
					catch (Exception ex)
					{
						string error = "" + ex.Message;
					}
				}
				else
				{

					while (myreader.Read())
					{
						/****get data for labels in horizontal******/
						string itemlabels = myreader["itemlabels"].ToString();
						// As in the bar branches, each stored row replaces labels, so the x axis
						// shows the last row's item labels.
						labels = itemlabels.Split(',');
					
						groupLabel = myreader["grouplabel"].ToString();
						string kolor = myreader["color"].ToString();
						colour = int.Parse(kolor,System.Globalization.NumberStyles.HexNumber);
						
						/******** LOOP for data for this row************/
						string data = myreader["dataset"].ToString();
						string [] data2 = data.Split(',');

						double[] data22 = new double[data2.Length] ;
						for (int i=0;i<data2.Length;i++)
						{
							//convert string data into numbers
							data22[i] = System.Convert.ToDouble(data2[i]);
						}

						if (ThreeD == "Y")
						{
							c.addLineLayer(data22, colour,groupLabel).set3D(15);
							// Repeated for every 3D series; each call sets the same area, so the
							// result does not depend on the number of series.
							c.setPlotArea(50,120,400,140,0xFFFFFF,-1,-1,0xC0C0C0,-1);
						}
						else
						{
							layer.addDataSet(data22, colour, groupLabel).setDataSymbol(ChartDirector.Chart.SquareSymbol , 7);
						}
					}
					myreader.Close();
				}
				// Set after every series is added, so the labels follow whichever path ran.
				c.xAxis().setLabels(labels);
				Response.ContentType="image/png";
				Response.BinaryWrite(c.makeChart2(ChartDirector.Chart.PNG));
				Response.End();
			}
		}
		

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so that Page_Load is attached before the
		/// page raises its Load event.
		/// </summary>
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
