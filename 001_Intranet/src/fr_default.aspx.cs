namespace Intranet
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;


    public class fr_default : System.Web.UI.Page
    {
        clsDatabaseStuff ds = new clsDatabaseStuff();
        protected System.Web.UI.WebControls.Literal litTopID;
        protected System.Web.UI.WebControls.Literal litMainID;
        protected System.Web.UI.WebControls.Literal litTopColors;
        protected System.Web.UI.WebControls.Literal litTopKey;
        protected System.Web.UI.WebControls.Literal litMainKey;
        private string passPhrase = "PASSPHRASE_PLACEHOLDER";        // can be any string
        private string saltValue = "SALT_PLACEHOLDER";        // can be any string
        private string hashAlgorithm = "SHA1";
        private int passwordIterations = 2;              // can be any number
        private string initVector = "IV_PLACEHOLDER16"; // must be 16 bytes
        private int keySize = 256;                // can be 192 ,128
	
        private void Page_UnLoad(object sender, System.EventArgs e)
        {

        }
		

        private void Page_Load(object sender, System.EventArgs e)
        {
            string strKey ="";
            if (Request["enc"] == "n" && Context.Handler == this)     // enc=n is the login's, by Server.Transfer: a request of its own gets no Key
                return;
            if (Request["enc"] != "n")
                strKey = Request["u"];
            else
                strKey=ds.Encrypt(Request["UserID"],passPhrase,saltValue,hashAlgorithm,passwordIterations,initVector,keySize);
            
            if (Request["enc"] != "n")
            {
                string strUID = ds.Decrypt  ( Request["u"].Replace (" ","+"),passPhrase,saltValue,hashAlgorithm,passwordIterations,initVector,keySize);   
                string strColors = ds.Decrypt  ( Request["c"].Replace (" ","+"),passPhrase,saltValue,hashAlgorithm,passwordIterations,initVector,keySize);   
                litTopID.Text =strUID ;
                litMainID.Text = strUID;
                litTopColors.Text = strColors;
                litTopKey.Text = strKey;
                litMainKey.Text = strKey;
            }
            else
            {   
                litTopID.Text = HttpUtility.HtmlEncode(Request["UserID"]) ;
                litMainID.Text = HttpUtility.HtmlEncode(Request["UserID"]);
                litTopColors.Text = HttpUtility.HtmlEncode(Request["Colors"]) ;
                litTopKey.Text = strKey;
                litMainKey.Text = strKey;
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
