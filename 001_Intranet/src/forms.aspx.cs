/*
 * Builds the Forms page as one HTML string from the folder tree under Forms/ and puts it in
 * litFormsAndDocs. Each top-level folder becomes a heading row with a toggle link. A folder with
 * subfolders turns each of them into a collapsible block listing that subfolder's files; a folder
 * without subfolders lists its own files in a block that starts visible. The tree is read afresh
 * on every request, and the toggle links call the client functions showhide and showhide2 with
 * element ids.
 */
namespace Intranet
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.IO ;

    public class forms : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Literal litFormsAndDocs;
	

        private void Page_Load(object sender, System.EventArgs e)
        {
            //lets scan the folders to bild the apropriate tree
            string strHTML="";
            // MapPath resolves Forms/ relative to this page, and the links below use the same
            // relative Forms/ path.
            string strFormPath=Server.MapPath ("Forms/");
            strHTML="<table width=98% border=0 cellpadding=4 cellspacing=2 bgcolor=#f6f6f6>";

            DirectoryInfo dtGlb =new DirectoryInfo(strFormPath);
            // Only two levels are read, top folders and their direct subfolders; anything deeper
            // is not listed.
            DirectoryInfo[] dirs =dtGlb.GetDirectories("*");
            // cnt counts subfolders across the whole page, not per top folder, so ids stay
            // distinct when names repeat. Top folder A with X and Y gives X_1 and Y_2, and top
            // folder B with X then gives X_3.
            int cnt=0;
     		// Holds one double-quote character, used to wrap the onclick attribute because the
     		// script inside it uses single quotes.
     		string strDQ=string.Concat ("",'"');

            
            //do root folders
            foreach (DirectoryInfo di in dirs)
            {
                strHTML=strHTML + "<tr class=TableContent height=19 nowrap>";
                strHTML=strHTML + "<td width=3% align='center' >";
                // Substring(2) drops the first two characters of each top folder name for display
                // and ids, so 01Policies shows as Policies, and a one-character name throws. Row
                // ids also lose spaces and ampersands.
                strHTML=strHTML + "<a href='' onclick=" + strDQ + "showhide('"+ di.Name.Substring(2,di.Name.Length-2).Replace (" ","").Replace ("&","")+"','img"+ di.Name.Substring(2,di.Name.Length-2).Replace (" ","").Replace ("&","") +"');return false" + strDQ + "><img name='img"+ di.Name.Substring(2,di.Name.Length-2).Replace (" ","") +"' src='graphics/minus9.gif' border=0></a></td>";
                strHTML=strHTML + "<td width=85% ><b>"+ di.Name.Substring(2,di.Name.Length-2) + "</td>";
                
                strHTML=strHTML + "</tr>";
                DirectoryInfo dtSpecificGlb =new DirectoryInfo(strFormPath + di.Name + "/");
                DirectoryInfo[] dirSpecific =dtSpecificGlb.GetDirectories("*");

                // A top folder with subfolders starts collapsed and lists only their files; files
                // placed directly in such a folder are not shown.
                if (dirSpecific.Length > 0)
                {
                    strHTML=strHTML + "<tr ID='" + di.Name.Substring(2,di.Name.Length-2).Replace (" ","").Replace ("&","") +  "' style='display:none' class=TableContent>";
                    strHTML+="<td></td>";
                    strHTML+="<td>";
                    strHTML+="<table cellspacing=0 cellpadding=3 border=1 width=100%>";

                    foreach (DirectoryInfo di1 in dirSpecific)
                    {
                        cnt++;
                        // Each subfolder gives a header row with id name_cnt_Header, a body row
                        // with id name_cnt and an image named imgname_cnt, all without spaces or
                        // ampersands. showhide2 receives these unquoted, as bare identifiers.
                        strHTML+="<tr ID='"+ di1.Name.Replace (" ","").Replace ("&","")+ "_"+ cnt +"_Header' class=TableContent bgcolor='#ededed'>";
                        strHTML+="<td valign='top' style='BORDER-TOP:solid 1px white;BORDER-BOTTOM:1px outset;BORDER-LEFT:1px inset;BORDER-RIGHT:1px outset '>";
                        strHTML+="<a href='' onclick='showhide2("+ di1.Name.Replace (" ","").Replace ("&","")+ '_'+ cnt +",img"+ di1.Name.Replace (" ","").Replace ("&","") + '_'+ cnt+ ","+ di1.Name.Replace (" ","").Replace ("&","")+ '_'+ cnt +"_Header);return false'><img name=img"+ di1.Name.Replace (" ","").Replace ("&","") + '_'+ cnt +" src='graphics/plus9.gif' border=0></a>";
                        strHTML+='\t' +  "&nbsp;"+ di1.Name + "</td>";
                        strHTML+="</tr>";
                
                        strHTML+="<tr ID='"+ di1.Name.Replace (" ","").Replace ("&","")   + "_"+ cnt +"' style='display:none' class=TableContent bgcolor='white'>";
                        strHTML+="<td style='BORDER-TOP:solid 1px white;BORDER-BOTTOM:1px outset;BORDER-LEFT:1px inset;BORDER-RIGHT:1px outset'>";
                        strHTML+="<table width=100% border=0 cellpadding=5 cellspacing=2>";
        
                        FileInfo[] files =di1.GetFiles("*");
                        foreach (FileInfo fi in files)
                        {
                            strHTML+="<tr class=TableContent>";
                            strHTML+="<td width=4></td>";
                            strHTML+="<td>";

                            // Icons are chosen by a case-sensitive test on the end of the file
                            // name. .ppt gets ie_link.gif, and any other extension, including
                            // upper-case ones such as .PDF, gets no icon.
                            if (fi.Name.EndsWith (".doc"))
                                strHTML+="<img align='absmiddle' src='graphics/icon_doc.gif' border=0>&nbsp;";


                            else if (fi.Name.EndsWith (".dot"))
                                strHTML+="<img align='absmiddle' src='graphics/icon_doc.gif' border=0>&nbsp;";
                            else if (fi.Name.EndsWith (".xls"))
                                strHTML+="<img align='absmiddle' src='graphics/icon_xls.gif' border=0>&nbsp;";
                            else if (fi.Name.EndsWith (".pdf"))
                                strHTML+="<img align='absmiddle' src='graphics/icon_pdf.gif' border=0>&nbsp;";

                            else if (fi.Name.EndsWith (".xlt"))
                                strHTML+="<img align='absmiddle' src='graphics/icon_xls.gif' border=0>&nbsp;";
                            else if (fi.Name.EndsWith (".ppt"))
                                strHTML+="<img align='absmiddle' src='graphics/ie_link.gif' border=0>&nbsp;";



                            // Links open in a new window and address the file by top folder,
                            // subfolder and file name, with the names used as they are.
                            strHTML+="\t\t<a class=footer href='Forms/" + di.Name  + "/" +  di1.Name + "/" +fi.Name + "' target='_blank'>" + fi.Name + "</a></td>";
                            strHTML+="\t\t\t   </tr>";
                        }
                        strHTML+="</table>";
                        strHTML+="</td>";
                        strHTML+="</tr>";
         
                    }
                    strHTML+="</table>";
                    strHTML+="</td>";
                    strHTML+="</tr>";


                }
                else
                {
                    // Without subfolders the block starts visible and lists the folder's own
                    // files.
                    strHTML=strHTML + "<tr ID='" + di.Name.Substring(2,di.Name.Length-2).Replace (" ","").Replace ("&","") +  "' style='display:' class=TableContent>";
                    strHTML+="<td></td>";
                    strHTML+="<td>";
                    strHTML+="<table cellspacing=0 cellpadding=3 border=0 style='border-left:1px solid silver;border-right:1px solid silver;border-top:1px solid silver;border-bottom:1px solid silver;' width=100%>";
                    strHTML+="<tr style='display:noe' class=TableContent bgcolor='white'>";
                    strHTML+="<td>";
                    strHTML+="<table width=100% border=0 cellpadding=5 cellspacing=2>";
        
                    FileInfo[] files =di.GetFiles("*");
                    foreach (FileInfo fi in files)
                    {
                        strHTML+="<tr class=TableContent>";
                        strHTML+="\t\t<td width=4></td>";
                        strHTML+="<td>";

                        if (fi.Name.EndsWith (".doc"))
                            strHTML+="<img align='absmiddle' src='graphics/icon_doc.gif' border=0>&nbsp;";

                        else if (fi.Name.EndsWith (".dot"))
                            strHTML+="<img align='absmiddle' src='graphics/icon_doc.gif' border=0>&nbsp;";
                        else if (fi.Name.EndsWith (".xls"))
                            strHTML+="<img align='absmiddle' src='graphics/icon_xls.gif' border=0>&nbsp;";
                        else if (fi.Name.EndsWith (".pdf"))
                            strHTML+="<img align='absmiddle' src='graphics/icon_pdf.gif' border=0>&nbsp;";
                        else if (fi.Name.EndsWith (".xlt"))
                            strHTML+="<img align='absmiddle' src='graphics/icon_xls.gif' border=0>&nbsp;";
                        else if (fi.Name.EndsWith (".ppt"))
                            strHTML+="<img align='absmiddle' src='graphics/ie_link.gif' border=0>&nbsp;";



                        // This link leaves out the subfolder part and the footer class used in the
                        // nested case.
                        strHTML+="\t\t&nbsp;<a href='Forms/" + di.Name  + "/" + fi.Name + "' target='_blank'>" + fi.Name + "</a></td>";
                        strHTML+="\t\t</tr>";
                    }
                    strHTML+="</table>";
                    strHTML+="</td>";
                    strHTML+="</tr>  ";
                    strHTML+="</table>   ";
                    strHTML+="</td>     ";
                    strHTML+="</tr>  ";

                }
            }
            
            // Closes the outer table; with no top folders the literal holds only an empty table.
            strHTML+="</table>  ";
            litFormsAndDocs.Text =strHTML;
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
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion
    }
}
