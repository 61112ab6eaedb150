/*
 * Backs an intranet admin page that builds bar, line and pie charts from posted form fields,
 * either as a temporary copy for preview or as a permanent chart. On every load it restores the
 * color swatches and emits client script. When the request's cmd is Preview, it clears the user's
 * rows in the data_tmp_* tables and rewrites them from the form. If the first fields read DBValue,
 * it takes the data from the rows of a session-held query over OleDb instead. It then gives the
 * client setPreview2() and the chart_preview.aspx URL. The Save button handler runs after
 * Page_Load on the same postback: it inserts a data_charts row, reads back its chartid, writes the
 * per-group or per-slice rows under that id, clears the session query and redirects to
 * charts.aspx.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;
using System.Data.OleDb;

namespace IntranetAdmin
{
	/// <summary>
	/// Code-behind whose protected fields are bound by ASP.NET to same-named server controls in the
	/// markup, though the handlers mostly read posted values from Request by those names rather
	/// than through the fields.
	/// </summary>
	public class chart_add2 : System.Web.UI.Page
	{
		/// <summary>
		/// Wired to cmdSave_Click in InitializeComponent, so clicking it posts back and saves the
		/// chart permanently.
		/// </summary>
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.Literal litJS;
		protected System.Web.UI.WebControls.Literal litJS2;
		protected System.Web.UI.WebControls.Literal litJSSetType;
		/// <summary>
		/// rdType, rdType2 and rdType3 select bar, line and pie; both handlers and the end of
		/// Page_Load branch on which one is checked, testing bar first, then line, then pie.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rdType;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rdType2;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rdType3;
		/// <summary>
		/// Direction radios for bar and line charts; the handlers take the posted value of the
		/// rdBarType group from Request and store it, escaped, in the Direction column.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rdBarTypeV;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rdBarTypeH;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rdBarTypeVS;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rdBarTypeHS;
		/// <summary>
		/// When the posted value of the list for the chosen chart type equals 3D the stored 3D flag
		/// is Y, and any other value gives N.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList lstPie3D;
		protected System.Web.UI.WebControls.DropDownList lstBar3D;
		protected System.Web.UI.WebControls.DropDownList lstLine3D;
		protected System.Web.UI.HtmlControls.HtmlInputText BarGraphTitle;
		protected System.Web.UI.HtmlControls.HtmlInputText BarGraphGroup;
		protected System.Web.UI.HtmlControls.HtmlInputText BarGraphYAxisLabel;
		protected System.Web.UI.HtmlControls.HtmlInputText BarGraphXAxisLabel;
		/// <summary>
		/// Only the first character of the posted shape value is stored as BarShape.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList lstBarShape;
		/// <summary>
		/// Upper bound for every bar item loop; it is read from Request through Convert.ToInt16, so
		/// a missing value gives 0 and the loops run no times.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlSelect NumBarItems;
		
		/// <summary>
		/// Number of groups to write; group j from 1 to this count reads the built names Group j
		/// Name, Group j ColorBar and Item i Group j Value.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlSelect NumBarGroups;
		protected System.Web.UI.HtmlControls.HtmlInputText Group1Name;
		protected System.Web.UI.HtmlControls.HtmlInputText Group2Name;
		protected System.Web.UI.HtmlControls.HtmlInputText Group3Name;
		protected System.Web.UI.HtmlControls.HtmlInputText Group4Name;
		protected System.Web.UI.HtmlControls.HtmlInputText Group5Name;
		protected System.Web.UI.HtmlControls.HtmlInputText Group6Name;
		/// <summary>
		/// Hidden fields holding each group's chosen color; a leading # is stripped before the
		/// color is stored.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden Group1ColorBar;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Group2ColorBar;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Group3ColorBar;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Group4ColorBar;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Group5ColorBar;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Group6ColorBar;
		/// <summary>
		/// Refilled on every load with the HTML-encoded hidden color, so the swatch shown for each
		/// group survives a postback.
		/// </summary>
		protected System.Web.UI.WebControls.Literal BarColor1;
		protected System.Web.UI.WebControls.Literal BarColor2;
		protected System.Web.UI.WebControls.Literal BarColor3;
		protected System.Web.UI.WebControls.Literal BarColor4;
		protected System.Web.UI.WebControls.Literal BarColor5;
		protected System.Web.UI.WebControls.Literal BarColor6;
		/// <summary>
		/// Grid of 25 item rows by 6 groups; the handlers reach these fields by names built from
		/// the item and group numbers, such as Item3Group2Value, through Request.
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
		/// <summary>
		/// Pie title and group are read from the controls' Value, while the slice fields are read
		/// from Request by built name.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputText PieGraphTitle;
		protected System.Web.UI.HtmlControls.HtmlInputText PieGraphGroup;
		/// <summary>
		/// Slice count; Preview reads it from this control's Value, while Save reads the same name
		/// from Request, both through Convert.ToInt16.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlSelect NumSlicesPie;
		/// <summary>
		/// Sixteen label and value pairs named ItemLabel n and ItemValue n, so the loops can build
		/// each name from the slice number.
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
		/// Hidden slice colors, read by the built name Pie plus slice number plus Color, with #
		/// removed before storage.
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
		/// <summary>
		/// Like the bar swatches, refilled from the hidden slice colors on every load so they
		/// persist across postbacks.
		/// </summary>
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
		protected System.Web.UI.WebControls.CheckBox chkBarLineActive;
		protected System.Web.UI.WebControls.Literal PieColor16;
		protected System.Web.UI.WebControls.Button Button1;
		/// <summary>
		/// Receives the DivSetVisible script text written in Page_Load.
		/// </summary>
		protected System.Web.UI.WebControls.Literal jsDivSet;
	

		/// <summary>
		/// Converts any value to text with Convert.ToString, which returns an empty string for
		/// null, then escapes it with MySqlHelper.EscapeString for use inside a single-quoted MySQL
		/// literal; callers add the quotes themselves, and integer counts and ids are concatenated
		/// without it.
		/// </summary>
		private static string EscapeSql(object value)
		{
			return MySqlHelper.EscapeString(Convert.ToString(value));
		}
	
		/// <summary>
		/// Runs on every request, including the postback that afterwards reaches cmdSave_Click, so
		/// its preview branch and final script choice happen before any save.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Copying each hidden color into its literal, HTML-encoded, keeps the visible swatch
			// matched to the value that will be posted next.
			BarColor1.Text = HttpUtility.HtmlEncode(this.Group1ColorBar.Value);
			BarColor2.Text = HttpUtility.HtmlEncode(this.Group2ColorBar.Value);
			BarColor3.Text = HttpUtility.HtmlEncode(this.Group3ColorBar.Value);
			BarColor4.Text = HttpUtility.HtmlEncode(this.Group4ColorBar.Value);
			BarColor5.Text = HttpUtility.HtmlEncode(this.Group5ColorBar.Value);
			BarColor6.Text = HttpUtility.HtmlEncode(this.Group6ColorBar.Value);

			PieColor1.Text = HttpUtility.HtmlEncode(this.Pie1Color.Value);
			PieColor2.Text = HttpUtility.HtmlEncode(this.Pie2Color.Value);
			PieColor3.Text = HttpUtility.HtmlEncode(this.Pie3Color.Value);
			PieColor4.Text = HttpUtility.HtmlEncode(this.Pie4Color.Value);
			PieColor5.Text = HttpUtility.HtmlEncode(this.Pie5Color.Value);
			PieColor6.Text = HttpUtility.HtmlEncode(this.Pie6Color.Value);
			PieColor7.Text = HttpUtility.HtmlEncode(this.Pie7Color.Value);
			PieColor8.Text = HttpUtility.HtmlEncode(this.Pie8Color.Value);
			PieColor9.Text = HttpUtility.HtmlEncode(this.Pie9Color.Value);
			PieColor10.Text = HttpUtility.HtmlEncode(this.Pie10Color.Value);
			PieColor11.Text = HttpUtility.HtmlEncode(this.Pie11Color.Value);
			PieColor12.Text = HttpUtility.HtmlEncode(this.Pie12Color.Value);
			PieColor13.Text = HttpUtility.HtmlEncode(this.Pie13Color.Value);
			PieColor14.Text = HttpUtility.HtmlEncode(this.Pie14Color.Value);
			PieColor15.Text = HttpUtility.HtmlEncode(this.Pie15Color.Value);
			PieColor16.Text = HttpUtility.HtmlEncode(this.Pie16Color.Value);

			// The emitted DivSetVisible shows or hides a div; when showing, it gives the element
			// with id DivShim the div's size and position and a z-index one lower, so the shim
			// sits directly beneath it; when hiding, it hides both.
			jsDivSet.Text = "<SCRIPT language='javascript'>" +
				"function DivSetVisible(theDiv,state){" +
				"var DivRef = document.getElementById(theDiv);" +
				"var IfrRef = document.getElementById('DivShim');" +
				"if(state){" +
				"DivRef.style.display = '';" +
				"IfrRef.style.width = DivRef.offsetWidth;" +
				"IfrRef.style.height = DivRef.offsetHeight;" +
				"IfrRef.style.top = DivRef.style.top;" +
				"IfrRef.style.left = DivRef.style.left;" +
				"IfrRef.style.zIndex = DivRef.style.zIndex - 1;" +
				"IfrRef.style.display = '';" +
				"}" +
				"else{" +
				"\tDivRef.style.display = 'none';" +
				"\t\tIfrRef.style.display = 'none';\t}" +
				"\t}" +
				"\t</SCRIPT>";

						


			string sqlString = "";
			
			// clsDatabaseStuff runs the MySQL statements for both handlers; the OleDb connection
			// used for query-driven data is separate and is built from the session.
			clsDatabaseStuff objData = new clsDatabaseStuff();

			// Preview rebuilds the user's temporary chart from scratch, removing this UserID's
			// data_tmp_charts rows first so earlier previews do not remain beside the new one.
			if(Request["cmd"] == "Preview")
			{
				string type = "";
				string chartName = "";
				string chartGroup = "";
				string td3D = "";

				sqlString = "delete from data_tmp_charts where UserID = '" + EscapeSql(Request["userid"]) + "'";
				objData.ExecuteSQL(sqlString);
				
				string s = "";
				string t = "";
				// s and t become Y only when the first label and first value of the bar grid, or
				// of the pie form, hold the literal DBValue; that switches each branch to take
				// data from the rows of the session's ChartQuery instead of the form fields.
				if(Request["Item1Label"] == "DBValue" && Request["Item1Group1Value"] == "DBValue")
				{
					s = "Y";
				}
				if(Request["ItemLabel1"] == "DBValue" && Request["ItemValue1"] == "DBValue")
				{
					t = "Y";
				}

				// Bar and line share this path; the checked radio decides only the type name,
				// which 3D list is read, and which client setup calls are emitted.
				if(rdType.Checked || rdType2.Checked)
				{
					if(rdType.Checked)
					{
						type = "Bar";
						if(Request["lstBar3D"] == "3D")
						{
							td3D = "Y";
						}
						else
						{
							td3D = "N";
						}
						
						// The client functions named here are called by the page script after the
						// postback to redisplay the bar design and its item and group fields.
						litJSSetType.Text = "setDesignBar();setItems();setNumBarGroups();";
					}
					else
					{
						type = "Line";
						if(Request["lstLine3D"] == "3D")
						{
							td3D = "Y";
						}
						else
						{
							td3D = "N";
						}
						
						litJSSetType.Text = "setDesignLine();setItems();setNumBarGroups();";
					}
			
					// Removing this user's earlier group rows first means data_tmp_chart_info
					// holds only the groups of the current preview.
					sqlString = "delete from  data_tmp_chart_info where UserID = '" + EscapeSql(Request["userid"]) + "'";
					objData.ExecuteSQL(sqlString);
			
					string barGraphTitle = EscapeSql(Request["BarGraphTitle"]);
					string barGraphGroup = EscapeSql(Request["BarGraphGroup"]);
					string rdBarType = Request["rdBarType"];
					string barGraphXAxisLabel = EscapeSql(Request["BarGraphXAxisLabel"]);
					string barGraphYAxisLabel = EscapeSql(Request["BarGraphYAxisLabel"]);
					// Substring(0,1) keeps just the first character of the posted shape.
					string lstBarShape = Request["lstBarShape"].Substring(0,1);
			
					// Counts item slots whose label is non-empty; with NumBarItems 3 and labels A,
					// blank, C the count is 2.
					int iItems = 0;
					for(int i=1;i<=Convert.ToInt16(Request["NumBarItems"]);i++)
					{
						if(Request["Item" + i + "Label"] != "")
							iItems ++;
					}

					// The stored Items count covers only labelled slots, while the label and value
					// lists built below keep a position for every slot.
					sqlString = "insert into data_tmp_charts(UserID,ChartGroup,ChartName,ChartType,3D,BarShape,Direction,XAxisLabel,YAxisLabel,Items) values('" + EscapeSql(Request["userid"]) + "','" + barGraphGroup + "','" +
						barGraphTitle + "','" + type + "','" + td3D + "','" + EscapeSql(lstBarShape) + "','" + EscapeSql(rdBarType) + "','" + barGraphXAxisLabel + "','" + barGraphYAxisLabel + "'," + iItems + ")";
					objData.ExecuteSQL(sqlString);

					string barItemLabels = "";
			
					ArrayList aBarSCILabels = new ArrayList();
					ArrayList o1 = new ArrayList();
					ArrayList o2 = new ArrayList();
					ArrayList o3 = new ArrayList();
					ArrayList o4 = new ArrayList();
					ArrayList o5 = new ArrayList();
					ArrayList o6 = new ArrayList();
			
					// With s set, columns 2 to 8 of each row of the session query fill the label
					// list and o1 to o6 in row order, so the first row supplies item 1.
					if(s == "Y")
					{
						string sqlBarItems = Session["ChartQuery"].ToString();
						
						OleDbConnection connBar = new OleDbConnection();
						OleDbCommand cmdBar = new OleDbCommand();
						// Saved connection strings have backslashes replaced with ~ in
						// cmdSave_Click, so they are turned back here before connecting.
						string strSQLConnBar = Session["ConnString"].ToString().Replace("~","\\");
						connBar.ConnectionString = strSQLConnBar;

						try
						{
							connBar.Open();
							cmdBar.Connection = connBar;
							cmdBar.CommandText = sqlBarItems;
							// SequentialAccess streams the columns, and the loop reads them in
							// ascending order, 2 through 8, as that mode requires.
							OleDbDataReader readerBar = cmdBar.ExecuteReader(CommandBehavior.SequentialAccess);

							while(readerBar.Read())
							{
								aBarSCILabels.Add(readerBar[2].ToString());
								o1.Add(readerBar[3].ToString());
								o2.Add(readerBar[4].ToString());
								o3.Add(readerBar[5].ToString());
								o4.Add(readerBar[6].ToString());
								o5.Add(readerBar[7].ToString());
								o6.Add(readerBar[8].ToString());
							}
							readerBar.Close();
							connBar.Close();
						}
						catch(Exception)
						{
						}
					}
			
					// Every slot up to NumBarItems adds one entry, so positions line up with the
					// value lists below: labels A, blank, C become A,,C once the trailing comma is
					// cut.
					for(int i=1;i<=Convert.ToInt16(Request["NumBarItems"]);i++)
					{
						if(Request["Item" + i + "Label"] != "")
						{
							if(s == "Y")
							{
								// In query mode the label comes from the query row at the slot's
								// position, but only for slots whose form label is non-empty.
								barItemLabels = barItemLabels + aBarSCILabels[i-1] + ",";
							}
							else
							{
								barItemLabels = barItemLabels + Request["Item" + i + "Label"] + ",";
							}
						}
						else
						{
							barItemLabels = barItemLabels + ",";
						}
				
					}
			
					// Dropping the last character removes the trailing comma; when no slot was
					// visited the string is empty, Substring throws, and the catch leaves it
					// empty.
					try
					{
						barItemLabels = barItemLabels.Substring(0,barItemLabels.Length-1);
					}
					catch(Exception)
					{
					}
			
					string barValues = "";
					string barGroupName = "";
					string barColor = "";
			
					// Writes one data_tmp_chart_info row per group, each holding the full item
					// label list plus that group's comma-separated values.
					for(int j=1;j<=Convert.ToInt16(Request["NumBarGroups"]);j++)
					{
						barColor = Request["Group" + j + "ColorBar"];
						barGroupName = Request["Group" + j + "Name"];
						
						barValues = "";
						for(int i=1;i<=Convert.ToInt16(Request["NumBarItems"]);i++)
						{
							// A blank field keeps an empty position, so values 5, blank, 7 for
							// items 1 to 3 give 5,,7 after trimming.
							if(Request["Item" + i + "Group" + j + "Value"] != "")
							{
								if(s == "Y")
								{
									// Group j takes query column j + 2 through its own list; a
									// group number above 6 matches no case and adds nothing in
									// query mode.
									switch(j)
									{
										case 1:
											barValues = barValues + o1[i-1] + ",";
											break;
										case 2:
											barValues = barValues + o2[i-1] + ",";
											break;
										case 3:
											barValues = barValues + o3[i-1] + ",";
											break;
										case 4:
											barValues = barValues + o4[i-1] + ",";
											break;
										case 5:
											barValues = barValues + o5[i-1] + ",";
											break;
										case 6:
											barValues = barValues + o6[i-1] + ",";
											break;
									}
								}
								else
								{
									barValues = barValues + Request["Item" + i + "Group" + j + "Value"] + ",";
								}
								
							}
							else
							{
								barValues = barValues + ",";
							}
						}
						try
						{
							barValues = barValues.Substring(0,barValues.Length-1);
						}
						catch(Exception)
						{
					
						}
					
						// The label list and the value list are each escaped as one whole string,
						// and the # is stripped from the color before escaping.
						sqlString = "insert into data_tmp_chart_info(UserID,ItemLabels,GroupLabel,Color,Dataset)  values('" + EscapeSql(Request["userid"]) + "','" + EscapeSql(barItemLabels) + "','" + EscapeSql(barGroupName) + "','" + EscapeSql(barColor.Replace("#","")) + "','" + EscapeSql(barValues) + "')";
						objData.ExecuteSQL(sqlString);
					}
				}
				else if (rdType3.Checked)
				{
					// Pie previews keep their slices in data_tmp_chart_items, one row per filled
					// slice, instead of in group rows.
					type = "Pie";
					chartName = PieGraphTitle.Value;
					chartGroup = PieGraphGroup.Value;

					string pie3D = "";
					if (Request["lstPie3D"] == "3D")
					{
						pie3D = "Y";
					}
					else
					{
						pie3D = "N";
					}
					
					litJSSetType.Text = "setDesignPie();setNumPieSlices()";

					// Clears this user's earlier slice rows so the preview reads only the slices
					// written below.
					sqlString = "delete from  data_tmp_chart_items where UserID = '" + EscapeSql(Request["userid"]) + "'";
					objData.ExecuteSQL(sqlString);

					// Counts slots where both the label and the value are non-empty; this count is
					// stored as Items.
					int iItemsPie = 0;
					for(int i=1;i<=Convert.ToInt16(NumSlicesPie.Value);i++)
					{
						if(Request["ItemLabel" + i] != "" && Request["ItemValue" + i] != "")
							iItemsPie ++;
					}

					// RT stores t, so the temporary row records Y when slices come from the
					// session query and an empty string when they come from the form.
					sqlString = "insert into data_tmp_charts(UserID,ChartGroup,ChartName,ChartDesc,ChartType,3D,Items,RT) values('" + EscapeSql(Request["userid"]) + "','" + EscapeSql(chartGroup) + "','" +
						EscapeSql(chartName) + "','','Pie','" + pie3D + "'," + iItemsPie + ",'" + t + "')";
					objData.ExecuteSQL(sqlString);

					string pieItems = NumSlicesPie.Value;
			
					//items from SCI if applicable
					ArrayList aPieSCILabels = new ArrayList();
					ArrayList o1 = new ArrayList();

					// Columns 2 and 3 of each query row give a slice label and value, with the
					// first row supplying slice 1.
					if(t == "Y")
					{
						string sqlPieItems = Session["ChartQuery"].ToString();
				
						OleDbConnection connPieSCI = new OleDbConnection();
						OleDbCommand cmdPieSCI = new OleDbCommand();
						string strSQLConnPie = Session["ConnString"].ToString().Replace("~","\\");
						connPieSCI.ConnectionString = strSQLConnPie;

						try
						{
							connPieSCI.Open();
							cmdPieSCI.Connection = connPieSCI;
							cmdPieSCI.CommandText = sqlPieItems;
							OleDbDataReader readerPieSCI = cmdPieSCI.ExecuteReader(CommandBehavior.SequentialAccess);
							while(readerPieSCI.Read())
							{
								aPieSCILabels.Add(readerPieSCI[2].ToString());
								o1.Add(readerPieSCI[3].ToString());
							}
							readerPieSCI.Close();
							connPieSCI.Close();
						}
						catch(Exception)
						{
						}
					}

					//pie item/values;
					for(int i=1;i<=Convert.ToInt16(pieItems);i++)
					{
						// ItemNum keeps the form slot number, so leaving slot 2 blank among three
						// slots yields rows numbered 1 and 3.
						if(Request["ItemLabel" + i] != "" && Request["ItemValue" + i] != "")
						{
							if(t == "Y")
							{
								// In query mode the label and value come from the query row at the
								// slot's position, while the color is still taken from the form.
								sqlString = "insert into data_tmp_chart_items(UserID,ItemNum,ItemLabel,ItemColor,PieValue) values('" + EscapeSql(Request["userid"]) + "'," + i + ",'" + EscapeSql(aPieSCILabels[i-1]) + "','" 
									+ EscapeSql(Request["Pie" + i + "Color"].Replace("#","")) + "','" + EscapeSql(o1[i-1]) + "')";
							}
							else
							{
								sqlString = "insert into data_tmp_chart_items(UserID,ItemNum,ItemLabel,ItemColor,PieValue) values('" + EscapeSql(Request["userid"]) + "'," + i + ",'" + EscapeSql(Request["ItemLabel" + i]) + "','" 
									+ EscapeSql(Request["Pie" + i + "Color"].Replace("#","")) + "','" + EscapeSql(Request["ItemValue" + i]) + "')";
							}
							objData.ExecuteSQL(sqlString);
						}
					}
				}

				// Both literals are emitted into the page: litJS names the client call that starts
				// the preview, and litJS2 holds the preview URL with the userid URL-encoded.
				litJS.Text = "setPreview2()";
				litJS2.Text = "chart_preview.aspx?userid=" + HttpUtility.UrlEncode(Request["userid"]);
			}
			else
			{
				// Any request other than Preview points the preview at a blank page.
				litJS2.Text = "/Intranet/blank.html";
			}

			// Repeating the type choice on every load restores the client-side design and field
			// counts after any postback, not only after Preview.
			if (rdType.Checked)
			{
				litJSSetType.Text = "setDesignBar();setItems();setNumBarGroups();";
			}
			else if (rdType2.Checked)
			{
				litJSSetType.Text = "setDesignLine();setItems();setNumBarGroups();";
			}
			else if (rdType3.Checked)
			{
				litJSSetType.Text = "setDesignPie();setNumPieSlices()";
			}
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches the Click and Load handlers before base.OnInit, so they are
		/// in place before ASP.NET raises Load and the postback events.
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
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Saves the chart permanently: it inserts the main row, finds its id, writes the detail
		/// rows under that id, and ends with Response.Redirect, so the page does not render
		/// afterwards.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string chartType = "";
			string chartName = "";
			string chartGroup = "";
			string threeD = "";
			string sqlString = "";
			string totalGroups = "";

			clsDatabaseStuff objData = new clsDatabaseStuff();
			// The current time is turned into text, parsed back, and split into year, month and
			// day without zero padding, so the 7th of March is written as the year followed by
			// -3-7.
			string strSysDate = System.DateTime.Now.ToString();
			DateTime dtLastUpdate = Convert.ToDateTime(strSysDate);

			string strYear = dtLastUpdate.Year.ToString();
			string strMonth = dtLastUpdate.Month.ToString();
			string strDay= dtLastUpdate.Day.ToString();
			string updateDate = strYear + "-" + strMonth + "-" + strDay;

			
										
			// Same bar, line and pie branching as in Page_Load, with bar and line sharing one
			// path.
			if(rdType.Checked || rdType2.Checked)
			{
				if(rdType.Checked)
				{
					chartType = "Bar";
					
					if(Request["lstBar3D"] == "3D")
					{
						threeD = "Y";
					}
					else
					{
						threeD = "N";
					}
				}
				else
				{
					chartType = "Line";
					
					if(Request["lstLine3D"] == "3D")
					{
						threeD = "Y";
					}
					else
					{
						threeD = "N";
					}
				}
				


				string barGraphTitle = EscapeSql(Request["BarGraphTitle"]);
				string barGraphGroup = EscapeSql(Request["BarGraphGroup"]);
				string rdBarType = Request["rdBarType"];
				string barGraphXAxisLabel = EscapeSql(Request["BarGraphXAxisLabel"]);
				string barGraphYAxisLabel = EscapeSql(Request["BarGraphYAxisLabel"]);
				string lstBarShape = Request["lstBarShape"].Substring(0,1);
			
				// totalGroups is stored in the Groups column as a number through Convert.ToInt16.
				totalGroups = Request["NumBarGroups"];

				// Counts labelled item slots for the Items column, as in Preview.
				int iItems = 0;
				for(int i=1;i<=Convert.ToInt16(Request["NumBarItems"]);i++)
				{
					if(Request["Item" + i + "Label"] != "")
						iItems ++;
				}

				//main chart info
				string rtQuery = "";
				string rtConnString = "";

				// Any query and connection string left in the session are stored in RTQuery and
				// ConnString, and a missing session value becomes an empty string.
				if(Session["ChartQuery"] == null)
				{
					rtQuery = "";
				}
				else
				{
					rtQuery = Session["ChartQuery"].ToString();
				}

				if(Session["ConnString"] == null)
				{
					rtConnString = "";
				}
				else
				{
					rtConnString = Session["ConnString"].ToString();
				}

				// Backslashes in the connection string are stored as ~, which the preview path
				// reverses before connecting; new charts are stored with Active set to Y and
				// today's date.
				sqlString = "insert into data_charts(ChartGroup,ChartName,ChartType,3D,Direction,BarShape,XAxisLabel,YAxisLabel,Items,Groups,Active,LastUpdated,RTQuery,ConnString) values('" + barGraphGroup + "','" +
					barGraphTitle + "','" + chartType + "','" + threeD + "','" + EscapeSql(rdBarType) + "','" + EscapeSql(lstBarShape) + "','" + barGraphXAxisLabel + "','" + barGraphYAxisLabel + "'," + iItems + "," + Convert.ToInt16(totalGroups) + 
					",'Y','" + updateDate + "','" + EscapeSql(rtQuery) + "','" + EscapeSql(rtConnString.Replace("\\","~")) + "')";

				objData.ExecuteSQL(sqlString);

				// Clearing both session values after the insert keeps the next chart from carrying
				// this query; they become empty strings, which the null checks above then read as
				// empty.
				Session["ChartQuery"] = "";
				Session["ConnString"] = "";

				// The new row's id is taken as the largest chartid with the same group, name and
				// type, which is the first row of the descending order.
				sqlString = "select chartid from data_charts where ChartGroup='" + barGraphGroup + "' AND ChartName ='" + barGraphTitle + "' And ChartType ='" + chartType + "' order by chartid desc";
				MySqlDataReader readChart = objData.FillDataReader(sqlString);
				readChart.Read();
				int chartID = Convert.ToInt16(readChart[0]);
				
				readChart.Close();

				string barItemLabels = "";
			
				// Unlike Preview, blank labels are skipped here, so labels A, blank, C give A,C.
				for(int i=1;i<=Convert.ToInt16(Request["NumBarItems"]);i++)
				{
					if(Request["Item" + i + "Label"] != "")
						barItemLabels = barItemLabels + Request["Item" + i + "Label"] + ",";
					
				}
				barItemLabels = barItemLabels.Substring(0,barItemLabels.Length-1);

				string barValues = "";
				string barGroupName = "";
				string barColor = "";
				
				// Each group keeps a value only for slots that have a value or a label: a blank
				// value under a labelled item becomes 0 and a fully blank slot adds nothing, so
				// values 5, blank with a label, and blank without a label give 5,0.
				for(int j=1;j<=Convert.ToInt16(Request["NumBarGroups"]);j++)
				{
					barColor = Request["Group" + j + "ColorBar"];
					barGroupName = Request["Group" + j + "Name"];

					barValues = "";
					for(int i=1;i<=Convert.ToInt16(Request["NumBarItems"]);i++)
					{
						if(Request["Item" + i + "Group" + j + "Value"] != "")
						{
							barValues = barValues + Request["Item" + i + "Group" + j + "Value"] + ",";
						}
						else if(Request["Item" + i + "Label"] != "")
						{
							barValues = barValues + "0,";
						}
					}
					barValues = barValues.Substring(0,barValues.Length-1);
					
					// Each group row links to the main chart through chartID.
					sqlString = "insert into data_chart_info(ChartID,ItemLabels,GroupLabel,Color,Dataset)  values(" + chartID + ",'" +
						EscapeSql(barItemLabels) + "','" + EscapeSql(barGroupName) + "','" + EscapeSql(barColor.Replace("#","")) + "','" + EscapeSql(barValues) + "')";
					
					//Write Sql
					objData.ExecuteSQL(sqlString);
				}
			}
			else if (rdType3.Checked)
			{
				// The raw 3D list value is checked below and converted to a Y or N flag.
				threeD = Request["lstPie3D"];
				chartType = "Pie";
				chartName = PieGraphTitle.Value;
				chartGroup = PieGraphGroup.Value;

				string pie3D = "";
				if (threeD == "3D")
				{
					pie3D = "Y";
				}
				else
				{
					pie3D = "N";
				}

				string pieTotalItems = NumSlicesPie.Value;
				
				//main chart info
				string rtQuery = "";
				string rtConnString = "";

				if(Session["ChartQuery"] == null)
				{
					rtQuery = "";
				}
				else
				{
					rtQuery = Session["ChartQuery"].ToString();
				}

				if(Session["ConnString"] == null)
				{
					rtConnString = "";
				}
				else
				{
					rtConnString = Session["ConnString"].ToString();
				}

				int iPieItems = 0;
				// Counts slots with both a label and a value, reading the slice count from Request
				// rather than from the control's Value.
				for(int i=1;i<=Convert.ToInt16(Request["NumSlicesPie"]);i++)
				{
					if(Request["ItemLabel" + i] != "" && Request["ItemValue" + i] != "")
						iPieItems ++;
				}

				// Every new pie chart is stored with Active set to Y and Restricted set to N.
				sqlString = "insert into data_charts(ChartGroup,ChartName,ChartType,Active,LastUpdated,Restricted,3D,Items,RTQuery,ConnString) values('" + EscapeSql(chartGroup) + "','" +
					EscapeSql(chartName) + "','Pie','Y','" + updateDate + "','N','" + pie3D + "'," + iPieItems + ",'" + EscapeSql(rtQuery) + "','" + EscapeSql(rtConnString.Replace("\\","~")) + "')";
				

				objData.ExecuteSQL(sqlString);

				Session["ChartQuery"] = "";
				Session["ConnString"] = "";

				// As for bar charts, the new id is the largest chartid matching the escaped group
				// and name with type Pie.
				sqlString = "select chartid from data_charts where ChartGroup='" + EscapeSql(chartGroup) + "' AND ChartName ='" + EscapeSql(chartName) + "' And ChartType ='" + chartType + "' order by chartid desc";
				MySqlDataReader readerPie = objData.FillDataReader(sqlString);

				readerPie.Read();
				int chartID = Convert.ToInt16(readerPie[0]);
				
				readerPie.Close();

				// Here a slot needs only a value to get a row, and ItemNum keeps the slot number,
				// so gaps between filled slots remain as gaps in ItemNum.
				for(int i=1;i<=Convert.ToInt16(pieTotalItems);i++)
				{
					if(Request["ItemValue" + i] != "")
					{
						sqlString = "insert into data_chart_items(ChartID,ItemNum,ItemLabel,ItemColor,PieValue) values(" + chartID + "," + i + ",'" + EscapeSql(Request["ItemLabel" + i]) + "','" 
							+ EscapeSql(Request["Pie" + i + "Color"].Replace("#","")) + "','" + EscapeSql(Request["ItemValue" + i]) + "')";
					
						objData.ExecuteSQL(sqlString);
					}
				}
			}
	
			// Returns to charts.aspx, passing on key, vw and userid from the request together with
			// fn=added.
			Response.Redirect("charts.aspx?key=" + Request["key"] + "&vw=" + Request["vw"] + "&userid=" + Request["userid"] + "&fn=added");
		}

	}
}
