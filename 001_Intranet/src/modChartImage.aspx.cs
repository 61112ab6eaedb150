/*
 * Writes an XML chart description straight into the response for the chart whose ChartID comes
 * from the request. Page_Load first reads the chart's settings row from data_charts, then takes
 * one of two paths by ChartType. Pie charts read their slices from data_chart_items, and all other
 * types read a grid of labels and values from data_chart_info. Each path builds its data, label
 * and color fragments as strings while reading, closes its reader, then writes fixed styling
 * elements around them.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MySql.Data.MySqlClient;
namespace Intranet
{
	/// <summary>
	/// Summary description for modChartImage.
	/// </summary>
	public class modChartImage : System.Web.UI.Page
	{
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			//// have to select each piece of data, just using * brings back messed up entries
			string strSQL;
			MySqlDataReader dr; 
			clsDatabaseStuff dbs = new clsDatabaseStuff();
			int chartId;
			// A missing or non-numeric ChartID leaves chartId at 0, so only an integer is ever put
			// into the queries below.
			int.TryParse(Request["ChartID"], out chartId);

			strSQL="select ChartID,ChartName,ChartType,3D,Direction,xAxisLabel,YAxisLabel from data_charts where chartid=" + chartId ;
			dr = dbs.FillDataReader(strSQL);
			// The fields below are read right after this single Read without testing its result,
			// so the chart row is expected to exist.
			dr.Read();
			string lChartID=dr["ChartID"].ToString();
			string lChartName=dr["ChartName"].ToString();
			string lChartType=dr["ChartType"].ToString();
			string l3d=dr["3D"].ToString();
			string lDir=dr["Direction"].ToString();
			string lxaxis=dr["xAxisLabel"].ToString();
			string lyaxis=dr["YAxisLabel"].ToString();
			dr.Close();

			// ChartType is compared exactly, so only "Pie" goes to the pie path and every other
			// value, empty included, comes here. lChartType is not changed in between, so exactly
			// one of the two paths runs.
			if (lChartType != "Pie" ) {
				string lItemLabels="";
				string lSeries="";
				string colors="";
				strSQL="select label_value,celltype,groupcolor from data_chart_info where chartid=" + chartId + " order by rowid";
				dr = dbs.FillDataReader(strSQL);
				lItemLabels= "<row><null/>";
				// Builds chart rows by cell type in rowid order. ItemLabel adds a column header to
				// the label row, GroupLabel closes the current row and opens one named after the
				// group, and ItemVal adds a number to the row opened last. For example, ItemLabel
				// Q1, ItemLabel Q2, GroupLabel Sales with #FF0000, ItemVal 5, ItemVal 7 gives a
				// label row of null, Q1, Q2, a series row of Sales, 5, 7, and the color FF0000.
				while (dr.Read()) {
					if ( dr["CellType"].ToString() == "ItemLabel" ) {
						lItemLabels+=   "<string>" + dr["Label_Value"].ToString() + "</string>" ;
					} else if ( dr["CellType"].ToString() == "GroupLabel" ) {
						// The leading row close ends the label row or the previous group's row. A
						// group's values must therefore follow its GroupLabel in rowid order, or
						// they land in the row before.
						lSeries += "</row><row><string>" + dr["Label_Value"].ToString() + "</string>";
						// One color is kept per GroupLabel, with '#' removed, so the nth color
						// matches the nth series row.
						colors += "<color>"+ dr["GroupColor"].ToString().Replace("#","") +"</color>";
					} else if (dr["CellType"].ToString() == "ItemVal" ) {
						lSeries += "<number>" + dr["Label_Value"].ToString() + "</number>" ;
					}

				}
				dr.Close();
				// Closes the last group's row; if there were no GroupLabel rows, it closes the
				// label row instead.
				lSeries += "</row>";
				Response.Write("<chart>");
				// seting gridlines
				Response.Write("<chart_grid_h alpha='20' color='000000' thickness='1' type='dashed' />");

				// seting background
				Response.Write("<chart_rect x='55' y='20' width='300' height='190' positive_color='000066' negative_color='000000' positive_alpha='10' negative_alpha='30' />");

				// chart value
				Response.Write( "<chart_value color='ffffff' alpha='85' font='arial' bold='true' size='10' position='middle' prefix='' suffix='' decimals='0' separator='' as_percentage='false' />");

				// grd=id vertical lines to dispaly item label
				Response.Write("<chart_grid_v alpha='10' color='0066FF' thickness='1' />");
				Response.Write( "<axis_category font='arial' bold='true' size='12' color='Black' alpha='75' orientation='horizontal' />");
				Response.Write(" <axis_ticks value_ticks='true' category_ticks='true' position='centered' major_thickness='1'   major_color='#e4e4e4' minor_thickness='0' minor_color='#e4e4e4' minor_count='3' />");

				// dev notation
				Response.Write("<axis_value font='arial' bold='true' size='10' color='000000' alpha='90' steps='4' prefix='' suffix='' decimals='0' separator='' show_min='true' />");

				// boarder
				Response.Write("<chart_border top_thickness='0' bottom_thickness='1' left_thickness='1' right_thickness='0' color='#e4e4e4' />");
				Response.Write("<legend_rect x='270' y='25' width='270' height='40' margin='5' fill_color='000066' fill_alpha='0' line_color='000000' line_alpha='0' line_thickness='0' color='333355' alpha='90' />");
				Response.Write("<legend_label layout='vertical' font='arial' bold='true' size='12' color='000000' alpha='50' />\t");

				// Line is drawn as a plain line even when 3D is Y. Directions V, H, VStacked and
				// HStacked map to column, bar and their stacked forms. Any other Direction writes
				// no chart_type element.
				if ( l3d == "Y") {
					if ( lChartType=="Line"  ) {
						Response.Write("<chart_type>line</chart_type>");
					} else if ( lDir=="V"  ) {
						Response.Write("<chart_type>3d column</chart_type>");
					} else if ( lDir=="H" ) {
						Response.Write("<chart_type>3d bar</chart_type>");
					} else if ( lDir=="VStacked"  ) {
						Response.Write("<chart_type>stacked 3d column</chart_type>");
					} else if ( lDir=="HStacked"  ) {
						Response.Write("<chart_type>stacked 3d bar</chart_type>");
					}
					//position of chart within the 3d rect
					Response.Write("<chart_pref rotation_x='0' rotation_y='22' />");
					Response.Write("<chart_y='' rectx='45' y='0' width='300' height='300' positive_alpha='0' negative_alpha='25' />");
					Response.Write("<series_gap set_gap='15' bar_gap='1' />");
				} else {

					if ( lChartType=="Line"  ) {
						Response.Write("<chart_type>line</chart_type>");
					} else if ( lDir=="V"  ) {
						Response.Write("<chart_type>column</chart_type>");
					} else if ( lDir=="H" ) {
						Response.Write("<chart_type>bar</chart_type>");
					} else if ( lDir=="VStacked"  ) {
						Response.Write("<chart_type>stacked column</chart_type>");
					} else if ( lDir=="HStacked"  ) {
						Response.Write("<chart_type>stacked bar</chart_type>");
					}
					Response.Write("<series_gap set_gap='10' bar_gap='-3' />");

				}
				// The label row comes first, then one row per group, in the same order as the
				// series colors written below.
				Response.Write("<chart_data>"+lItemLabels + lSeries + "</chart_data>");
				Response.Write("<draw>");
				// The xAxisLabel value is drawn rotated -90 degrees at the left edge, the chart
				// name across the top, and YAxisLabel horizontally near the bottom.
				Response.Write( "<text color='000033' alpha='25' font='arial' rotation='-90' bold='true' size='14' x='5' y='190' width='155' height='50' h_align='center' v_align='top'>"+lxaxis+"</text>");
				Response.Write( "<text color='20406C' alpha='90' font='arial' rotation='0' bold='true' size='15' x='5' y='-5' width='400' height='50' h_align='center' v_align='top'>" + lChartName +"</text>");
				Response.Write( "<text color='000033' alpha='25' font='arial' rotation='0' bold='true' size='14' x='-5' y='232' width='400' height='50' h_align='center' v_align='top'>"+lyaxis+"</text>");

				Response.Write("</draw>");
				Response.Write("<series_color>"+colors+"</series_color>");
				Response.Write("<series_gap set_gap='40' bar_gap='-15' />");
				Response.Write("</chart>");
			}

			if ( lChartType == "Pie") {
				string itemLabels = "";
				string itemValues = "";
				string Colors = "";
				// Labels, values and colors are appended in one loop in ItemNum order, so the nth
				// color belongs to the nth slice.
				strSQL = "select ItemNum,ItemLabel,ItemColor,PieValue from data_chart_items where ChartID = " + chartId + " order by ItemNum";
				dr = dbs.FillDataReader(strSQL);
				while (dr.Read() ) {
					itemLabels +=  "<string>"+dr["ItemLabel"].ToString() + "</string>" ;
					itemValues += "<number>" + dr["PieValue"].ToString() + "</number>" ;
					Colors     += "<color>"+ dr["ItemColor"].ToString().Replace("#","") +"</color>";
				}

				dr.Close();
				Response.Write("<chart>");

				// Pie data has two rows: a null corner followed by the slice labels, then an empty
				// series name followed by the slice values.
				Response.Write("<chart_data>\t\t<row>\t\t\t<null/>" ) ;
				Response.Write(itemLabels);
				Response.Write( "\t\t</row>\t\t<row>\t\t\t<string></string>");
				Response.Write(itemValues);
				Response.Write("\t\t</row>\t</chart_data>");

				// Only the 3D flag changes the pie's type and legend; Direction and the axis
				// labels are not used for pies.
				if (l3d == "Y") {
					Response.Write("<chart_type>3d pie</chart_type>");
					Response.Write( "<legend_label layout='vertical' bullet='circle' font='arial' bold='true' size='11' color='Maroon' alpha='85' />");
					Response.Write( "<legend_rect height='30'   fill_alpha='10' line_color='000000' line_alpha='0' line_thickness='0' />");
					Response.Write("<chart_grid_h alpha='10' color='000000' thickness='1' type='solid' />" );
					Response.Write("<chart_rect height='150' width='200' positive_color='ffffff' positive_alpha='20' negative_color='ff0000' negative_alpha='10' />");
				} else {
					Response.Write("<chart_type>pie</chart_type>");
					Response.Write( "<legend_label layout='horizontal' bullet='circle' font='arial' bold='true' size='13' color='Black' alpha='85' />");
					Response.Write( "<legend_rect fill_color='ffffff' fill_alpha='10' line_color='000000' line_alpha='0' line_thickness='0' />" );
					Response.Write("<chart_grid_h  alpha='10' color='000000' thickness='1' type='solid' />" );
					Response.Write("<chart_rect x='30' y='30' width='330' height='180'  positive_color='ffffff' positive_alpha='20' negative_color='ff0000' negative_alpha='10' />" );
				}
				Response.Write("<chart_value color='ffffff' alpha='90' font='arial' bold='true' size='10' position='inside' prefix='' suffix='' decimals='0' separator='' as_percentage='false' />");
				Response.Write( "<series_color>" + Colors +"</series_color>" );  
				Response.Write("<series_explode>" );
				Response.Write( "<number>15</number>" );
				Response.Write("</series_explode>" );
				Response.Write("<draw><text color='20406C' alpha='90' font='arial' rotation='0' bold='true' size='15' x='5' y='0' width='400' height='100' h_align='center' v_align='top'>"+lChartName+"</text><text color='000000' alpha='60' font='arial' rotation='0' bold='true' size='16' x='25' y='0' width='300' h_align='left'></text></draw>");
				Response.Write("<legend_label layout='horizontal' bullet='circle' font='arial' bold='true' size='12' color='black' alpha='85' />");
				Response.Write("<legend_rect x='22' y='45' width='50' height='110' margin='10' fill_color='FFFFFF' fill_alpha='10' line_color='000000' line_alpha='0' line_thickness='0' />" );
				Response.Write("</chart>");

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
