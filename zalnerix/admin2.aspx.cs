/*
 * Holds the controls and shared state of an ASP.NET admin page: buttons, drop-downs, text boxes, a
 * label, result strings and two DataTables, each living on one page instance.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;

namespace zalnerix
{
    public partial class admin2 : System.Web.UI.Page
    {
        public Button ButtonEdit;
 public Button ClearButton;
 public Button RefreshButton;
 public Button ButtonAdd;
 public Button ButtonLoad;
 public Button ButtonCancel;
 public Button ButtonConfirm;
 public Button bt7;
 public Button ButtonShowTable;
 public Button bt9;
 public DropDownList DropDownAction;
 public DropDownList DropDownFile;
 public TextBox file;
 public Label StatusLabel;
 public string ListResult;
 public string ReportText;
 public string SummaryText;
 public TextBox ltot;
 public TextBox mainspider;
 /// <summary>
 /// Set from StringDecoder.DecodeString with a fixed key whenever the page is constructed;
 /// string.Intern returns the pooled copy.
 /// </summary>
 public string ErrorMessage = string.Intern(StringDecoder.DecodeString("뭧쉤쥡", 1908325177));
 public string constring5;
 /// <summary>
 /// Reference fields, so both tables stay null until code assigns them.
 /// </summary>
 public DataTable web;
 public DataTable web2;
 public TextBox spiderid;
 public TextBox tableid;
 public TextBox tableorder;
 public TextBox InputPanel;
 public TextBox CountBox;
    }
}
