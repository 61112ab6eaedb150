/*
 * Lets a user edit a stored bar, line or pie chart: it fills the form from the database, writes a
 * temporary preview copy, and saves the edits back. On the first GET, Page_Load reads the
 * data_charts row for the ID in the request and fills the form from data_chart_items (pie) or
 * data_chart_info (bar and line). It also puts RTQuery and ConnString into Session for later
 * posts. On any request with cmd=Preview, the posted form is rewritten into the data_tmp_* tables
 * keyed by userid, and the preview frame is pointed at chart_preview.aspx. cmdSave_Click replaces
 * the stored rows, clears the Session values and redirects to charts.aspx.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using MySql.Data.MySqlClient;

using System.Data.OleDb;

namespace IntranetAdmin {
	/// <summary>
	/// The fields are bound by ID to server controls in the markup. The numbered families (ItemN,
	/// GroupN, PieN, ItemLabelN, ItemValueN) are also looked up by built names through FindControl
	/// on first load, so their IDs must keep exactly this pattern.
	/// </summary>
	public class charts_edit : System.Web.UI.Page
	{
		/// <summary>
		/// cmdSave and cmdCancel are wired in InitializeComponent; preview is driven by a
		/// cmd=Preview request value rather than by a click handler here.
		/// </summary>
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Button cmdPreview2;
		/// <summary>
		/// litJS and litJS2 carry the preview script call and the preview frame address;
		/// litJSSetType carries the client-side layout calls for the chosen chart type.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litJS;
		protected System.Web.UI.WebControls.Literal litJS2;
		protected System.Web.UI.WebControls.Literal litJSSetType;
		/// <summary>
		/// rdType, rdType2 and rdType3 select Bar, Line and Pie respectively, as the save and
		/// preview code maps them to those ChartType strings.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rdType;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rdType2;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rdType3;
		/// <summary>
		/// Direction radios; first load checks one of them by matching the stored Direction against
		/// V, H, VStacked and HStacked.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rdBarTypeV;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rdBarTypeH;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rdBarTypeVS;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rdBarTypeHS;
		protected System.Web.UI.WebControls.DropDownList lstPie3D;
		protected System.Web.UI.WebControls.DropDownList lstBar3D;
		protected System.Web.UI.WebControls.DropDownList lstLine3D;
		/// <summary>
		/// Bar and line settings; preview and save read their posted values through Request by the
		/// same names rather than through these controls.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputText BarGraphTitle;
		protected System.Web.UI.HtmlControls.HtmlInputText BarGraphGroup;
		protected System.Web.UI.HtmlControls.HtmlInputText BarGraphYAxisLabel;
		protected System.Web.UI.HtmlControls.HtmlInputText BarGraphXAxisLabel;
		protected System.Web.UI.HtmlControls.HtmlSelect NumBarItems;
		protected System.Web.UI.HtmlControls.HtmlSelect NumBarGroups;
		protected System.Web.UI.WebControls.DropDownList lstBarShape;
		protected System.Web.UI.HtmlControls.HtmlInputText Group1Name;
		protected System.Web.UI.HtmlControls.HtmlInputText Group2Name;
		protected System.Web.UI.HtmlControls.HtmlInputText Group3Name;
		protected System.Web.UI.HtmlControls.HtmlInputText Group4Name;
		protected System.Web.UI.HtmlControls.HtmlInputText Group5Name;
		protected System.Web.UI.HtmlControls.HtmlInputText Group6Name;
		/// <summary>
		/// Hidden inputs hold each group's colour; their posted value is what gets saved, with any
		/// '#' removed.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden Group1ColorBar;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Group2ColorBar;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Group3ColorBar;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Group4ColorBar;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Group5ColorBar;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Group6ColorBar;
		/// <summary>
		/// Literals show each group's colour text; Page_Load refills them from the hidden inputs on
		/// every request so they survive postbacks.
		/// </summary>
		protected System.Web.UI.WebControls.Literal BarColor1;
		protected System.Web.UI.WebControls.Literal BarColor2;
		protected System.Web.UI.WebControls.Literal BarColor3;
		protected System.Web.UI.WebControls.Literal BarColor4;
		protected System.Web.UI.WebControls.Literal BarColor5;
		protected System.Web.UI.WebControls.Literal BarColor6;
		/// <summary>
		/// A grid of 25 items by 6 groups; only the first NumBarItems rows and NumBarGroups columns
		/// are read on preview and save.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputText Item1Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item1Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item1Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item1Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item1Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item1Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item1Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item2Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item2Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item2Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item2Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item2Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item2Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item2Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item3Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item3Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item3Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item3Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item3Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item3Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item3Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item4Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item4Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item4Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item4Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item4Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item4Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item4Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item5Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item5Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item5Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item5Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item5Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item5Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item5Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item6Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item6Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item6Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item6Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item6Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item6Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item6Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item7Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item7Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item7Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item7Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item7Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item7Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item7Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item8Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item8Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item8Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item8Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item8Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item8Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item8Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item9Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item9Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item9Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item9Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item9Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item9Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item9Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item10Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item10Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item10Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item10Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item10Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item10Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item10Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item11Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item11Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item11Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item11Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item11Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item11Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item11Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item12Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item12Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item12Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item12Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item12Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item12Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item12Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item13Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item13Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item13Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item13Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item13Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item13Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item13Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item14Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item14Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item14Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item14Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item14Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item14Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item14Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item15Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item15Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item15Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item15Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item15Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item15Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item15Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item16Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item16Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item16Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item16Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item16Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item16Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item16Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item17Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item17Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item17Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item17Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item17Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item17Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item17Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item18Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item18Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item18Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item18Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item18Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item18Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item18Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item19Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item19Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item19Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item19Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item19Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item19Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item19Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item20Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item20Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item20Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item20Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item20Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item20Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item20Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item21Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item21Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item21Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item21Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item21Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item21Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item21Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item22Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item22Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item22Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item22Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item22Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item22Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item22Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item23Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item23Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item23Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item23Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item23Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item23Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item23Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item24Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item24Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item24Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item24Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item24Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item24Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item24Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item25Label;
		protected System.Web.UI.HtmlControls.HtmlInputText Item25Group1Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item25Group2Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item25Group3Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item25Group4Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item25Group5Value;
		protected System.Web.UI.HtmlControls.HtmlInputText Item25Group6Value;
		protected System.Web.UI.HtmlControls.HtmlInputText PieGraphTitle;
		protected System.Web.UI.HtmlControls.HtmlInputText PieGraphGroup;
		protected System.Web.UI.HtmlControls.HtmlSelect NumSlicesPie;
		/// <summary>
		/// Sixteen pie slice slots; only the first NumSlicesPie slots are read.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputText ItemLabel1;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemLabel2;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemLabel3;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemLabel4;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemLabel5;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemLabel6;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemLabel7;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemLabel8;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemLabel9;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemLabel10;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemLabel11;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemLabel12;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemLabel13;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemLabel14;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemLabel15;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemLabel16;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemValue1;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemValue2;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemValue3;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemValue4;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemValue5;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemValue6;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemValue7;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemValue8;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemValue9;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemValue10;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemValue11;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemValue12;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemValue13;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemValue14;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemValue15;
		protected System.Web.UI.HtmlControls.HtmlInputText ItemValue16;
		/// <summary>
		/// Hidden pie slice colours, paired by number with the PieColor literals below.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden Pie1Color;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Pie2Color;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Pie3Color;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Pie4Color;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Pie5Color;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Pie6Color;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Pie7Color;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Pie8Color;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Pie9Color;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Pie10Color;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Pie11Color;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Pie12Color;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Pie13Color;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Pie14Color;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Pie15Color;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Pie16Color;
		protected System.Web.UI.WebControls.Literal PieColor1;
		protected System.Web.UI.WebControls.Literal PieColor2;
		protected System.Web.UI.WebControls.Literal PieColor3;
		protected System.Web.UI.WebControls.Literal PieColor4;
		protected System.Web.UI.WebControls.Literal PieColor5;
		protected System.Web.UI.WebControls.Literal PieColor6;
		protected System.Web.UI.WebControls.Literal PieColor7;
		protected System.Web.UI.WebControls.Literal PieColor8;
		protected System.Web.UI.WebControls.Literal PieColor9;
		protected System.Web.UI.WebControls.Literal PieColor10;
		protected System.Web.UI.WebControls.Literal PieColor11;
		protected System.Web.UI.WebControls.Literal PieColor12;
		protected System.Web.UI.WebControls.Literal PieColor13;
		protected System.Web.UI.WebControls.Literal PieColor14;
		protected System.Web.UI.WebControls.Literal PieColor15;
		protected System.Web.UI.WebControls.Literal PieColor16;
		protected System.Web.UI.WebControls.CheckBox chkPieActive;
		protected System.Web.UI.WebControls.DropDownList DatabaseType;
		protected System.Web.UI.WebControls.Label lblDBServer;
		protected System.Web.UI.WebControls.TextBox txtServerName;
		protected System.Web.UI.WebControls.Label lblDBName;
		protected System.Web.UI.WebControls.TextBox txtDBName;
		protected System.Web.UI.WebControls.TextBox txtUserID;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.TextBox Textbox1;
		protected System.Web.UI.WebControls.Button cmdNext;
		/// <summary>
		/// Active flag for bar and line charts, stored as Y or N; pie charts use chkPieActive
		/// instead.
		/// </summary>
		protected System.Web.UI.WebControls.CheckBox chkBarLineActive;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Literal jsDivSet;

		/// <summary>
		/// Escapes a value with MySqlHelper.EscapeString so that it can be placed between the
		/// single quotes that every caller writes around it. Null passes through as null, and
		/// concatenating null into the SQL string yields an empty literal ''.
		/// </summary>
		private static string SqlText(string value)
		{
			if (value == null) return null;
			return MySqlHelper.EscapeString(value);
		}

		/// <summary>
		/// URL-encodes a value for the preview address and also turns each apostrophe into %27,
		/// because UrlEncode leaves apostrophes as they are. For example, a b'c becomes a+b%27c.
		/// Null gives an empty string.
		/// </summary>
		private static string UrlPart(string value)
		{
			if (value == null) return "";
			return HttpUtility.UrlEncode(value).Replace("'", "%27");
		}

		/// <summary>
		/// Produces an integer for an unquoted SQL position. int.TryParse accepts surrounding
		/// whitespace, so " 42" gives 42. Anything unparsable, including null or "4x", gives the
		/// word NULL, and a comparison such as ChartID = NULL then matches no rows.
		/// </summary>
		private static string SqlNumber(string value)
		{
			int number;
			if (int.TryParse(value, out number)) return number.ToString();
			return "NULL";
		}

		/// <summary>
		/// Runs on every request, before any button handler, in this order: colour swatches, the
		/// preview branch, then the first-load fill. Because the fill runs last, the Session values
		/// it sets are only available to later requests.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
				// The hidden inputs hold the posted colours, so copying them here keeps the
				// visible swatches in step after a postback. On the first GET they are still empty
				// at this point; the fill block below sets both the inputs and the literals
				// directly.
				BarColor1.Text = HttpUtility.HtmlEncode(Group1ColorBar.Value);
				BarColor2.Text = HttpUtility.HtmlEncode(Group2ColorBar.Value);
				BarColor3.Text = HttpUtility.HtmlEncode(Group3ColorBar.Value);
				BarColor4.Text = HttpUtility.HtmlEncode(Group4ColorBar.Value);
				BarColor5.Text = HttpUtility.HtmlEncode(Group5ColorBar.Value);
				BarColor6.Text = HttpUtility.HtmlEncode(Group6ColorBar.Value);

				PieColor1.Text = HttpUtility.HtmlEncode(Pie1Color.Value);
				PieColor2.Text = HttpUtility.HtmlEncode(Pie2Color.Value);
				PieColor3.Text = HttpUtility.HtmlEncode(Pie3Color.Value);
				PieColor4.Text = HttpUtility.HtmlEncode(Pie4Color.Value);
				PieColor5.Text = HttpUtility.HtmlEncode(Pie5Color.Value);
				PieColor6.Text = HttpUtility.HtmlEncode(Pie6Color.Value);
				PieColor7.Text = HttpUtility.HtmlEncode(Pie7Color.Value);
				PieColor8.Text = HttpUtility.HtmlEncode(Pie8Color.Value);
				PieColor9.Text = HttpUtility.HtmlEncode(Pie9Color.Value);
				PieColor10.Text = HttpUtility.HtmlEncode(Pie10Color.Value);
				PieColor11.Text = HttpUtility.HtmlEncode(Pie11Color.Value);
				PieColor12.Text = HttpUtility.HtmlEncode(Pie12Color.Value);
				PieColor13.Text = HttpUtility.HtmlEncode(Pie13Color.Value);
				PieColor14.Text = HttpUtility.HtmlEncode(Pie14Color.Value);
				PieColor15.Text = HttpUtility.HtmlEncode(Pie15Color.Value);
				PieColor16.Text = HttpUtility.HtmlEncode(Pie16Color.Value);
				// Emits DivSetVisible, which shows or hides a div by ID. When showing it, the
				// function also sizes and places the DivShim element to match the div, one z-index
				// level below it.
				jsDivSet.Text = "<SCRIPT language='javascript'>function DivSetVisible(theDiv,state){var DivRef = document.getElementById(theDiv);var IfrRef = document.getElementById('DivShim');if(state){DivRef.style.display = '';IfrRef.style.width = DivRef.offsetWidth;IfrRef.style.height = DivRef.offsetHeight;IfrRef.style.top = DivRef.style.top;IfrRef.style.left = DivRef.style.left;IfrRef.style.zIndex = DivRef.style.zIndex - 1;IfrRef.style.display = '';}else{	DivRef.style.display = 'none';		IfrRef.style.display = 'none';	}	}	</SCRIPT>";

				// Request[] searches the query string, form, cookies and server variables, so
				// cmd=Preview may arrive either in the address or as a posted field.
				if (Request["cmd"] == "Preview")
				{
					string strName, strDesc, strDB, strType, strSQL;
					strName = ""; strDesc = ""; strDB = ""; strType = ""; strSQL = "";
					clsDatabaseStuff db = new clsDatabaseStuff();
					// Clears this user's previous temporary chart header before writing a new one,
					// so each user has at most the one row this branch inserts.
					strSQL = "delete from data_tmp_charts where UserID = '" + SqlText(Request["userid"]) + "'";
					db.ExecuteSQL(strSQL);

					String RTBar, RTPie;
					RTBar = "";
					RTPie = "";

					// The literal DBValue in both the first label and the first value marks a
					// chart whose data comes from the stored query rather than from the form.
					// First load writes this marker into the pie fields when RTQuery starts with
					// "select".
					if (Request["Item1Label"] == "DBValue" && Request["Item1Group1Value"] == "DBValue")
						RTBar = "Y";

					if (Request["ItemLabel1"] == "DBValue" && Request["ItemValue1"] == "DBValue")
						RTPie = "Y";

					// If no type radio is checked, nothing is written to the temp tables, but the
					// preview literals are still set below.
					if (rdType.Checked || rdType2.Checked)
					{
						if (rdType.Checked)
						{
							strType = "Bar";
							// The posted list value must be exactly "3D" to store Y; any other
							// value, including a missing one, stores N.
							if (Request["lstBar3D"] == "3D") strDB = "Y";
							else strDB = "N";
							// These client-side calls are emitted so that the page reopens in the
							// bar layout after the preview post.
							litJSSetType.Text = "setDesignBar();setItems();setNumBarGroups();";
						}
						else
						{
							strType = "Line";
							if (Request["lstLine3D"] == "3D") strDB = "Y";
							else strDB = "N";
							litJSSetType.Text = "setDesignLine();setItems();setNumBarGroups();";
						}

						// Group rows from the previous preview are removed for this user; the loop
						// below inserts one row per group.
						strSQL = "delete from  data_tmp_chart_info where UserID = '" + SqlText(Request["userid"]) + "'";
						db.ExecuteSQL(strSQL);

						String BarGraphTitle, BarGraphGroup, BarType, BarGraphXAxisLabel, BarGraphYAxisLabel, strShape;
						int Items;

						BarGraphTitle = SqlText(Request["BarGraphTitle"]);
						BarGraphGroup = SqlText(Request["BarGraphGroup"]);
						BarType = SqlText(Request["rdBarType"]);
						BarGraphXAxisLabel = SqlText(Request["BarGraphXAxisLabel"]);
						BarGraphYAxisLabel = SqlText(Request["BarGraphYAxisLabel"]);
						// Only the first character of the shape value is stored; first load treats
						// C as the second list option. The posted value needs at least one
						// character, because Substring(0, 1) throws on an empty or missing value.
						strShape = SqlText(Request["lstBarShape"].Substring(0, 1));

						// Counts the label fields that are not the empty string among the first
						// NumBarItems rows. A field that was never posted reads as null, which
						// also counts. If NumBarItems is missing, Convert.ToInt16(null) gives 0
						// and the loop does not run. Example: labels A, empty, C, D with
						// NumBarItems 4 give Items = 3.
						Items = 0;
						for (int i = 1; i <= Convert.ToInt16(Request["NumBarItems"]); i++)
							if (Request["Item" + i + "Label"] != "") Items++;

						// Items is an int and goes into the SQL without quotes. The text fields
						// were escaped above; strType and strDB are fixed strings chosen in this
						// method.
						strSQL = "insert into data_tmp_charts(UserID,ChartGroup,ChartName,ChartType,3D,BarShape,Direction,XAxisLabel,YAxisLabel,Items) values('" + SqlText(Request["userid"]) + "','" + BarGraphGroup + "','" + BarGraphTitle + "','" + strType + "','" + strDB + "','" + strShape + "','" + BarType + "','" + BarGraphXAxisLabel + "','" + BarGraphYAxisLabel + "'," + Items + ")";
						db.ExecuteSQL(strSQL);

						String BarItemLabels = "";
						System.Collections.ArrayList iLabels = new System.Collections.ArrayList();
						System.Collections.ArrayList Group1Labels = new System.Collections.ArrayList();
						System.Collections.ArrayList Group2Labels = new System.Collections.ArrayList();
						System.Collections.ArrayList Group3Labels = new System.Collections.ArrayList();
						System.Collections.ArrayList Group4Labels = new System.Collections.ArrayList();
						System.Collections.ArrayList Group5Labels = new System.Collections.ArrayList();
						System.Collections.ArrayList Group6Labels = new System.Collections.ArrayList();

						// In query mode, the session query is run over OleDb. Columns 2 to 8 of
						// each row become the item label and the six group values, and columns 0
						// and 1 are not read. Row i supplies item i, so the query must return at
						// least as many rows as there are non-empty label slots that are read.
						if (RTBar == "Y")
						{
							strSQL = Session["ChartQuery"].ToString();

							OleDbConnection myCon;
							OleDbCommand myCmd;
							string strConn;

							myCon = new OleDbConnection();
							myCmd = new OleDbCommand();

							// A '~' in the stored connection string stands for a backslash; save
							// turns backslashes into '~' at the bar update and this line reverses
							// that.
							strConn = Session["ConnString"].ToString().Replace("~", "\\");

							myCon.ConnectionString = strConn;
							try {

								myCon.Open();
								myCmd.Connection = myCon;
								myCmd.CommandText = strSQL;
								// CommandBehavior.CloseConnection closes the connection together
								// with the reader. The catch below closes the connection itself
								// and rethrows, so a failing query still stops the preview with
								// the original exception.
								OleDbDataReader myDataReader = myCmd.ExecuteReader(CommandBehavior.CloseConnection);

								while (myDataReader.Read())
								{
									iLabels.Add(myDataReader[2].ToString());
									Group1Labels.Add(myDataReader[3].ToString());
									Group2Labels.Add(myDataReader[4].ToString());
									Group3Labels.Add(myDataReader[5].ToString());
									Group4Labels.Add(myDataReader[6].ToString());
									Group5Labels.Add(myDataReader[7].ToString());
									Group6Labels.Add(myDataReader[8].ToString());
								}

								myDataReader.Close();
								myCon.Close();

							}
							catch (Exception)
							{
								myCon.Close();
								throw;
							}

						}

						// Builds the comma-separated label list. Each empty label still adds an
						// empty slot, so positions match item numbers. Example: A, empty, C gives
						// "A,,C," and the trim below leaves "A,,C". In query mode, label i is
						// taken from query row i-1 in place of the typed text.
						for (int i = 1; i <= Convert.ToInt16(Request["NumBarItems"]); i++)
							if (Request["Item" + i + "Label"] != "")
								if (RTBar == "Y")
									BarItemLabels = BarItemLabels + iLabels[i - 1] + ",";
								else
									BarItemLabels += (Request["Item" + i + "Label"]) + ",";
							else
								BarItemLabels += ",";

						// Drops the trailing comma. This needs at least one item row; with
						// NumBarItems 0 the string is empty and Substring(0, -1) throws.
						BarItemLabels = BarItemLabels.Substring(0, BarItemLabels.Length - 1);
						String ks, p2, Data;
						ks = "";
						p2 = "";
						Data = "";

						// One pass per group. The group's colour and name come from the posted
						// GroupNColorBar and GroupNName, and ks collects that group's value for
						// every item slot, using the same empty-slot rule as the labels.
						for (int i = 1; i <= Convert.ToInt16(Request["NumBarGroups"]); i++)
						{
							Data = Request["Group" + i + "ColorBar"];
							p2 = Request["Group" + i + "Name"];
							ks = "";

							// In query mode the decision whether to fill a slot still depends on
							// whether the posted field is empty; only the value itself comes from
							// GroupNLabels. Example: posted values 5, empty, 7 in group 2 give ks
							// "5,,7" in form mode.
							for (int i2 = 1; i2 <= Convert.ToInt16(Request["NumBarItems"]); i2++)
								if (Request["Item" + i2 + "Group" + i + "Value"] != "")
									if (RTBar == "Y")
									{
										if (i == 1) ks += Group1Labels[i2 - 1] + ",";
										if (i == 2) ks += Group2Labels[i2 - 1] + ",";
										if (i == 3) ks += Group3Labels[i2 - 1] + ",";
										if (i == 4) ks += Group4Labels[i2 - 1] + ",";
										if (i == 5) ks += Group5Labels[i2 - 1] + ",";
										if (i == 6) ks += Group6Labels[i2 - 1] + ",";
									}
									else
										ks += Request["Item" + i2 + "Group" + i + "Value"] + ",";
								else
									ks += ",";

							// Drops the trailing comma. Because every item slot adds at least a
							// comma, ks is non-empty whenever NumBarItems is at least 1.
							ks = ks.Substring(0, ks.Length - 1);
							
							// Writes one row per group that repeats the full label list. The
							// colour loses its '#' before it is stored, and Data must have been
							// posted for each group up to NumBarGroups, since Replace is called on
							// it.
							strSQL = "insert into data_tmp_chart_info(UserID,ItemLabels,GroupLabel,Color,Dataset)  values('" + SqlText(Request["userid"])
								+ "','" + SqlText(BarItemLabels) + "','" + SqlText(p2) + "','" + SqlText(Data.Replace("#", "")) + "','" + SqlText(ks) + "')";
							db.ExecuteSQL(strSQL);

						}

					}
					else if (rdType3.Checked)
					{
						// Title and group are read from the server controls here, but the bar
						// branch reads the same kind of values through Request; both give the
						// posted text.
						strType = "Pie";
						strName = PieGraphTitle.Value;
						strDesc = PieGraphGroup.Value;
						String strShape;

						strShape = "";

						// strShape holds the pie's 3D flag, Y or N, which is stored in the 3D
						// column.
						if (Request["lstPie3D"] == "3D") strShape = "Y";
						else strShape = "N";

						strSQL = "delete from  data_tmp_chart_items where UserID = '" + SqlText(Request["userid"]) + "'";
						db.ExecuteSQL(strSQL);

						int Items;

						Items = 0;
						// A slice counts only when both its label and its value are non-empty.
						// Example: slots (A,10), (B,empty), (C,5) give Items = 2.
						for (int i = 1; i <= Convert.ToInt16(NumSlicesPie.Value); i++)
							if (Request["ItemLabel" + i] != "" && Request["ItemValue" + i] != "")
								Items++;

						// ChartDesc is stored empty, and RT records whether the DBValue marker was
						// present, so the preview knows the values came from the query.
						strSQL = "insert into data_tmp_charts(UserID,ChartGroup,ChartName,ChartDesc,ChartType,3D,Items,RT) values('" + SqlText(Request["userid"])
							+ "','" + SqlText(strDesc) + "','" + SqlText(strName) + "','','Pie','" + strShape + "'," + Items + ",'" + RTPie + "')";
						db.ExecuteSQL(strSQL);

						int ctItems;
						ctItems = Convert.ToInt16(NumSlicesPie.Value);

						System.Collections.ArrayList Pie1Labels = new System.Collections.ArrayList();
						System.Collections.ArrayList Pie2Labels = new System.Collections.ArrayList();

						// In query mode, column 2 of each query row is the slice label and column
						// 3 is the slice value, with row i feeding slot i.
						if (RTPie == "Y")
						{
							strSQL = Session["ChartQuery"].ToString();

							OleDbConnection myCon;
							OleDbCommand myCmd;
							string strConn;

							myCon = new OleDbConnection();
							myCmd = new OleDbCommand();

							strConn = Session["ConnString"].ToString().Replace("~", "\\");

							myCon.ConnectionString = strConn;
							try {

								myCon.Open();
								myCmd.Connection = myCon;
								myCmd.CommandText = strSQL;
								OleDbDataReader myDataReader = myCmd.ExecuteReader(CommandBehavior.CloseConnection);

								while (myDataReader.Read())
								{
									Pie1Labels.Add(myDataReader[2].ToString());
									Pie2Labels.Add(myDataReader[3].ToString());
								}

								myDataReader.Close();
								myCon.Close();

							}
							catch (Exception)
							{
								myCon.Close();
								throw;
							}

						}

						// Each counted slot is inserted with ItemNum set to its slot number, so
						// gaps are kept. Example: filled slots 1 and 3 give ItemNum 1 and 3. In
						// query mode the label and value come from query row i-1, while the colour
						// still comes from the posted PieNColor.
						for (int i = 1; i <= Convert.ToInt16(ctItems); i++)
							if (Request["ItemLabel" + i] != "" && Request["ItemValue" + i] != "")
							{
								if (RTPie == "Y")
								{
									strSQL = "insert into data_tmp_chart_items(UserID,ItemNum,ItemLabel,ItemColor,PieValue) values('" + SqlText(Request["userid"]) + "'," + i + ",'"
										+ SqlText(Pie1Labels[i - 1].ToString()) + "','" + SqlText(Request["Pie" + i + "Color"].Replace("#", "")) + "','" + SqlText(Pie2Labels[i - 1].ToString()) + "')";
								}
								else
								{
									strSQL = "insert into data_tmp_chart_items(UserID,ItemNum,ItemLabel,ItemColor,PieValue) values('" + SqlText(Request["userid"]) + "'," + i + ",'"
										+ SqlText(Request["ItemLabel" + i]) + "','" + SqlText(Request["Pie" + i + "Color"].Replace("#", "")) + "','" + SqlText(Request["ItemValue" + i]) + "')";
								}
								db.ExecuteSQL(strSQL);
							}

							// Emitted after the slice rows so that the page reopens in the pie
							// layout with its slice count.
							litJSSetType.Text = "setDesignPie();setNumPieSlices()";
					}

					// litJS2 becomes the preview frame address; userid, vw and key are passed
					// through UrlPart so that each travels as a single encoded query value.
					litJS.Text = "setPreview2()";
					litJS2.Text = "chart_preview.aspx?userid=" + UrlPart(Request["userid"]) + "&vw=" + UrlPart(Request["vw"]) + "&key=" + UrlPart(Request["key"]);

				}
				else
					litJS2.Text = "/Intranet/blank.html";

				// First GET only. It loads the chart chosen by ID, and the result of mydr.Read()
				// is not checked, so a missing chart fails when the first column is read.
				if (!IsPostBack)
				{
					clsDatabaseStuff db = new clsDatabaseStuff();
					string strSQL;

					strSQL = "";

					strSQL = "SELECT ChartID,ChartName,ChartGroup,ChartType,Active,3D,Direction,XAxisLabel,YAxisLabel,BarShape,Items,Groups,RTQuery,ConnString FROM data_charts WHERE ChartID = " + SqlNumber(Request["ID"]);
					MySqlDataReader mydr = db.FillDataReader(strSQL);
					mydr.Read();

					// These Session values are what the preview post runs in query mode and what
					// save writes back as RTQuery and ConnString.
					Session["ChartQuery"] = mydr["RTQuery"].ToString();
					Session["ConnString"] = mydr["ConnString"].ToString();

					if (mydr["ChartType"].ToString() == "Pie")
					{
						rdType3.Checked = true;
						PieGraphTitle.Value = mydr["ChartName"].ToString();
						PieGraphGroup.Value = mydr["ChartGroup"].ToString();
						// Assumes the slice list starts at 1 and steps by 1. Example: Items 5
						// selects index 4.
						NumSlicesPie.SelectedIndex = Convert.ToInt16(mydr["Items"]) - 1;
						if (mydr["Active"].ToString() == "Y") chkPieActive.Checked = true;
						// Index 1 is taken to be the 3D entry, the one preview and save compare
						// against "3D".
						if (mydr["3D"].ToString() == "Y") lstPie3D.SelectedIndex = 1;

						strSQL = "select itemlabel,itemcolor,pievalue from data_chart_items where chartid =" + SqlNumber(Request["ID"]);
						MySqlDataReader iRead = db.FillDataReader(strSQL);

						int ctr = 1;

						while (iRead.Read())
						{

							// Slots are filled in the order the reader returns rows, starting at
							// slot 1; a seventeenth row would find no control and fail. The
							// StartsWith check is case-sensitive, so only a query beginning with
							// lowercase "select" puts the DBValue marker in place of the stored
							// text.
							HtmlInputText ItemLabel = (HtmlInputText)this.FindControl("ItemLabel" + ctr);
							if (Session["ChartQuery"].ToString().StartsWith("select"))
								ItemLabel.Value = "DBValue";
							else
								ItemLabel.Value = iRead["Itemlabel"].ToString();
							HtmlInputText ItemValue = (HtmlInputText)this.FindControl("ItemValue" + ctr);
							if (Session["ChartQuery"].ToString().StartsWith("select"))
								ItemValue.Value = "DBValue";
							else
								ItemValue.Value = iRead["PieValue"].ToString();
							HtmlInputHidden PieColor = (HtmlInputHidden)this.FindControl("Pie" + ctr + "Color");
							PieColor.Value = iRead["ItemColor"].ToString();
							Literal lcolor = (Literal)this.FindControl("PieColor" + ctr);
							// The colour is HTML-encoded for the visible literal and left raw in
							// the hidden input, which is what gets posted back.
							lcolor.Text = HttpUtility.HtmlEncode(iRead["ItemColor"].ToString());
							ctr++;
						}

						iRead.Close();

						litJSSetType.Text = "setDesignPie();setNumPieSlices()";
					}

					if (mydr["ChartType"].ToString() == "Bar" || mydr["ChartType"].ToString() == "Line")
					{
						if (mydr["ChartType"].ToString() == "Bar")
						{
							rdType.Checked = true;
							litJSSetType.Text = "setDesignBar();setItems();setNumBarGroups();";
						}
						if (mydr["ChartType"].ToString() == "Line")
						{
							rdType2.Checked = true;
							litJSSetType.Text = "setDesignLine();setItems();setNumBarGroups();";
						}
						// The 3D flag goes to the list for whichever of the two types was stored.
						if (mydr["3D"].ToString() == "Y") (mydr["ChartType"].ToString() == "Line" ? lstLine3D : lstBar3D).SelectedIndex = 1;
						if (mydr["BarShape"].ToString() == "C") lstBarShape.SelectedIndex = 1;
						if (mydr["Active"].ToString() == "Y") chkBarLineActive.Checked = true;

						BarGraphTitle.Value = mydr["ChartName"].ToString();
						BarGraphGroup.Value = mydr["ChartGroup"].ToString();
						BarGraphXAxisLabel.Value = mydr["XAxisLabel"].ToString();
						BarGraphYAxisLabel.Value = mydr["YAxisLabel"].ToString();

						// A Direction that matches none of the four strings leaves every direction
						// radio unchecked.
						if (mydr["Direction"].ToString() == "V") rdBarTypeV.Checked = true;
						else if (mydr["Direction"].ToString() == "H") rdBarTypeH.Checked = true;
						else if (mydr["Direction"].ToString() == "VStacked") rdBarTypeVS.Checked = true;
						else if (mydr["Direction"].ToString() == "HStacked") rdBarTypeHS.Checked = true;

						// Same index rule as the pie list: stored Items 3 selects index 2.
						NumBarItems.SelectedIndex = Convert.ToInt16(mydr["Items"]) - 1;
						NumBarGroups.SelectedIndex = Convert.ToInt16(mydr["Groups"]) - 1;

						strSQL = "select itemlabels,grouplabel,color,dataset from data_chart_info where chartid =" + SqlNumber(Request["ID"]);
						MySqlDataReader iRead = db.FillDataReader(strSQL);
						String[] aLabels = new String[Convert.ToInt16(mydr["Items"])];
						String[] aDataset = new String[Convert.ToInt16(mydr["Items"])];

						int ctr = 0;

						// Each data_chart_info row is one group; ctr counts from 0, so it fills
						// GroupN controls with N = ctr+1. Every row carries the same label list,
						// so the labels are rewritten on each pass with the same values. Both
						// lists must split into at least Items parts, or the index in the inner
						// loop goes out of range.
						while (iRead.Read())
						{

							String itemlabels = iRead["itemlabels"].ToString();
							aLabels = itemlabels.Split(',');

							String grouplabel = iRead["grouplabel"].ToString();
							HtmlInputText Group = (HtmlInputText)this.FindControl("Group" + (ctr + 1) + "Name");
							Group.Value = grouplabel;

							String color = iRead["color"].ToString();
							HtmlInputHidden GroupColor = (HtmlInputHidden)this.FindControl("Group" + (ctr + 1) + "ColorBar");
							GroupColor.Value = color;

							Literal lcolor = (Literal)this.FindControl("BarColor" + (ctr + 1));
							lcolor.Text = HttpUtility.HtmlEncode(color);

							String dataset = iRead["dataset"].ToString();
							aDataset = dataset.Split(',');

							// Save stores only the non-empty labels and sets Items to their count,
							// so reloading packs them into the first slots. Example: saved labels
							// A, empty, C come back as A and C in Item1 and Item2.
							for (int i = 1; i <= Convert.ToInt16(mydr["Items"]); i++)
							{
								HtmlInputText ItemLabel = (HtmlInputText)this.FindControl("Item" + i + "Label");
								ItemLabel.Value = aLabels[i - 1];
								HtmlInputText ItemValue = (HtmlInputText)this.FindControl("Item" + i + "Group" + (ctr + 1) + "Value");
								ItemValue.Value = aDataset[i - 1];
							}

							ctr++;
						}

						iRead.Close();

					}

					// The chart row reader is closed last because its Items and type columns are
					// read throughout both branches.
					mydr.Close();

				}

		}


		/// <summary>
		/// Runs after Page_Load on the same post. It writes the chart header, deletes the detail
		/// rows and inserts new ones, then redirects.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e)
		{

			String strName, strDesc, strDB, strType, strSQL;
			strName = ""; strDesc = ""; strDB = ""; strType = ""; strSQL = "";
			clsDatabaseStuff db = new clsDatabaseStuff();

			// The current time is formatted and parsed back in the same culture. The result is
			// built as year-month-day without zero padding, so a single-digit month or day is
			// stored as one digit, for example 3 rather than 03.
			String sDateTime = System.DateTime.Now.ToString();
			DateTime dtFormat = Convert.ToDateTime(sDateTime);

			String yr = dtFormat.Year.ToString();
			String Mth = dtFormat.Month.ToString();
			String d = dtFormat.Day.ToString();

			String sDT = yr + "-" + Mth + "-" + d;

			if (rdType.Checked || rdType2.Checked)
			{
				if (rdType.Checked)
				{
					strType = "Bar";
					if (Request["lstBar3D"] == "3D") strDB = "Y";
					else strDB = "N";
				}
				else
				{
					strType = "Line";
					if (Request["lstLine3D"] == "3D") strDB = "Y";
					else strDB = "N";
				}

				String strActive;
				strActive = "";
				if (chkBarLineActive.Checked) strActive = "Y";
				else strActive = "N";

				String BarGraphTitle, BarGraphGroup, BarType, BarGraphXAxisLabel, BarGraphYAxisLabel, strShape, NumBarGroups;
				int Items;

				BarGraphTitle = SqlText(Request["BarGraphTitle"]);
				BarGraphGroup = SqlText(Request["BarGraphGroup"]);
				BarType = SqlText(Request["rdBarType"]);
				BarGraphXAxisLabel = SqlText(Request["BarGraphXAxisLabel"]);
				BarGraphYAxisLabel = SqlText(Request["BarGraphYAxisLabel"]);
				// Same one-character shape code and the same non-empty precondition as in preview.
				strShape = SqlText(Request["lstBarShape"].Substring(0, 1));
				// Kept raw here and passed through SqlNumber where it is written to the Groups
				// column.
				NumBarGroups = Request["NumBarGroups"];

				Items = 0;
				for (int i = 1; i <= Convert.ToInt16(Request["NumBarItems"]); i++)
					if (Request["Item" + i + "Label"] != "") Items++;

				// Request["ID"] and Request["id"] address the same value, because the request
				// collections look up names without regard to case.
				strSQL = "delete from data_chart_info where chartid = " + SqlNumber(Request["ID"]);
				db.ExecuteSQL(strSQL);

				String RTQuery, ConnString;

				// The Session values may be absent if the first load never ran in this session; an
				// empty string is stored instead.
				if (Session["ChartQuery"] == null) RTQuery = "";
				else RTQuery = Session["ChartQuery"].ToString();

				if (Session["ConnString"] == null) ConnString = "";
				else ConnString = Session["ConnString"].ToString();

				// Backslashes in the connection string are stored as '~'; preview turns them back
				// before connecting.
				strSQL = "update data_charts set ChartGroup='" + BarGraphGroup + "',ChartName='" + BarGraphTitle + "',ChartType='" + strType + "',3D='" + strDB + "',Direction='" + BarType
					+ "',BarShape='" + strShape + "',  XAxisLabel='" + BarGraphXAxisLabel + "',YAxisLabel='" + BarGraphYAxisLabel + "',Items=" + Items + ",Groups=" + SqlNumber(NumBarGroups)
					+ ",Active='" + strActive + "',LastUpdated='" + sDT + "',RTQuery='" + SqlText(RTQuery) + "',ConnString='" + SqlText(ConnString.Replace("\\", "~")) 
					+ "' where chartid = " + SqlNumber(Request["id"]);
				db.ExecuteSQL(strSQL);

				// Clears the query and connection string so that a later preview in this session
				// does not reuse them.
				Session["ChartQuery"] = "";
				Session["ConnString"] = "";

				String BarItemLabels;
				BarItemLabels = "";

				// Unlike preview, empty labels are skipped entirely, so the list is packed.
				// Example: A, empty, C gives "A,C". At least one label must be non-empty, or the
				// trim below throws on an empty string.
				for (int i = 1; i <= Convert.ToInt16(Request["NumBarItems"]); i++)
					if (Request["Item" + i + "Label"] != "")
						BarItemLabels = BarItemLabels + Request["Item" + i + "Label"] + ",";

				BarItemLabels = BarItemLabels.Substring(0, BarItemLabels.Length-1);
				String ks, p2, Data;
				ks = "";
				p2 = "";
				Data = "";

				for (int i = 1; i <= Convert.ToInt16(Request["NumBarGroups"]); i++)
				{
					Data = Request["Group" + i + "ColorBar"];
					p2 = Request["Group" + i + "Name"];
					ks = "";
					// For each item, a typed value is stored as it is, an empty value under a
					// non-empty label is stored as 0, and a slot with both empty adds nothing.
					// Example: (A,5), (B,empty), (empty,empty) gives "5,0".
					for (int i2 = 1; i2 <= Convert.ToInt16(Request["NumBarItems"]); i2++)
						if (Request["Item" + i2 + "Group" + i + "Value"] != "")
							ks += Request["Item" + i2 + "Group" + i + "Value"] + ",";
						else if (Request["Item" + i2 + "Label"] != "")
							ks += "0,";

					// Requires at least one entry for the group; if ks is empty, Substring(0, -1)
					// throws.
					ks = ks.Substring(0, ks.Length-1);

					// Writes one row per group, each repeating the packed label list; first load
					// splits these same strings back into the grid.
					strSQL = "insert into data_chart_info(ChartID,ItemLabels,GroupLabel,Color,Dataset)  values(" + SqlNumber(Request["id"])
						+ ",'" + SqlText(BarItemLabels) + "','" + SqlText(p2) + "','" + SqlText(Data.Replace("#", "")) + "','" + SqlText(ks) + "')";
					db.ExecuteSQL(strSQL);
				}
			}
			else if (rdType3.Checked)
			{
				// strDB holds the raw list value; only the derived Y or N in strShape is stored.
				strDB = Request["lstPie3D"];
				strType = "Pie";
				strName = PieGraphTitle.Value;
				strDesc = PieGraphGroup.Value;
				String strShape;

				strShape = "";

				if (strDB == "3D") strShape = "Y";
				else strShape = "N";

				String strActive;
				strActive = "";
				if (chkPieActive.Checked) strActive = "Y";
				else strActive = "N";

				string ctItems;
				ctItems = NumSlicesPie.Value;
				int strItems = 0;

				// The header's Items counts only the slots where both the label and the value are
				// non-empty.
				for (int i = 1; i <= Convert.ToInt16(Request["NumSlicesPie"]); i++)
					if (Request["ItemLabel" + i] != "" && Request["ItemValue" + i] != "")
						strItems++;

				String RTQuery, ConnString;

				if (Session["ChartQuery"] == null) RTQuery = "";
				else RTQuery = Session["ChartQuery"].ToString();

				if (Session["ConnString"] == null) ConnString = "";
				else ConnString = Session["ConnString"].ToString();

				strSQL = "update data_charts set ChartGroup='" + SqlText(strDesc) + "',ChartName='" + SqlText(strName) + "', ChartType='Pie',Active='" + strActive + "',LastUpdated='" + sDT + "',3D='"
					+ strShape + "',Items=" + strItems + ",RTQuery='" + SqlText(RTQuery) + "',ConnString='" + SqlText(ConnString) + "' where chartid = " + SqlNumber(Request["id"]);
				db.ExecuteSQL(strSQL);

				// All slice rows for the chart are deleted before the slots are reinserted, so
				// slots emptied in the form disappear.
				strSQL = "delete from data_chart_items where chartid = " + SqlNumber(Request["ID"]);
				db.ExecuteSQL(strSQL);

				// A slot is inserted whenever its value is non-empty, even if its label is empty,
				// and ItemNum keeps the slot number.
				for (int i = 1; i <= Convert.ToInt16(ctItems); i++)
					if (Request["ItemValue" + i] != "")
					{
						strSQL = "insert into data_chart_items(ChartID,ItemNum,ItemLabel,ItemColor,PieValue) values(" + SqlNumber(Request["ID"]) + "," + i + ",'"
							+ SqlText(Request["ItemLabel" + i]) + "','" + SqlText(Request["Pie" + i + "Color"].Replace("#", "")) + "','" + SqlText(Request["ItemValue" + i]) + "')";
						db.ExecuteSQL(strSQL);
					}

			}

			// The redirect ends the request; fn=updated is passed on to the chart list.
			Response.Redirect("charts.aspx?key=" + Request["key"] + "&userid=" + Request["userid"] + "&fn=updated&vw=" + Request["vw"]);

		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// Leaves without writing anything; the Session values set on first load are left as
			// they are.
			Response.Redirect("charts.aspx?userid=" + Request["userid"] + "&vw=" + Request["vw"] + "&key=" + Request["key"]);

		}

		#region Web Form Designer generated code
		/// <summary>
		/// The handlers are attached before base.OnInit, so Load reaches Page_Load and the button
		/// click handlers run after it on a postback.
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
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
}
}
