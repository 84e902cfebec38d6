/*
 * Compares the submitted name and password with the "user" and "password" app settings; on a match
 * it stores the name in Session["webspider"] and redirects to admin2.aspx, and on a mismatch it
 * does nothing.
 */
using System;
using System.Web;
namespace landelia
{
	public class LoginPage : System.Web.UI.Page
	{
		
		
		public void Page_Load(object src,EventArgs e)
	{
	}
       public void ckuser(object src,System.Web.UI.WebControls.CommandEventArgs e)
{
string  user;
string  pass;
 user=System.Configuration.ConfigurationSettings.AppSettings["user"];
 pass=System.Configuration.ConfigurationSettings.AppSettings["password"];  
  if(this.user.Text==user&&this.pass.Text==pass)
  {
	 Session["webspider"]=user;
	Response.Redirect("admin2.aspx");
			  } 
		}
		    
public System.Web.UI.WebControls.Button LoginButton;
public System.Web.UI.WebControls.TextBox user;
public System.Web.UI.WebControls.TextBox pass;
		

	}
}
