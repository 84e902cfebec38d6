using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace zalnerix
{
	public partial class admin2 : System.Web.UI.Page
	{
		public void Page_Load (Object src, EventArgs e)	{
			ckuser();
			tableorder.Visible=false;
			tableid.Visible=false;
			InputPanel.Visible=false;
			ButtonEdit.Visible=false;
			CountBox.Visible=false;
			ButtonAdd.Visible=false;
			DropDownAction.Visible=false;
			StatusLabel.Visible=false;
			DropDownFile.Visible=false;
			DropDownAction.Enabled=true;
			DropDownFile.Enabled=true;
			ButtonLoad.Visible=false;
			ButtonCancel.Visible=false;
			ButtonConfirm.Visible=false;
			file.Visible=false;
			ButtonShowTable.Visible=false;
			mainspider.Visible=false;
			spiderid.Visible=false;
			RefreshButton.Visible=false;
			ltot.Visible=false;
			ClearButton.Visible=false;

			if (!Page.IsPostBack){
				ListResult=list();
			}
			try{
				if (getaction()=="site"){
					DropDownAction.Visible=true;
					ButtonEdit.Visible=true;
				}
				if (getaction()=="scan"){
					DropDownFile.Visible=true;
					ButtonLoad.Visible=true;
				}
			} catch(Exception ex2){
			}
		}
		public void ckuser(){
			string user=ConfigurationSettings.AppSettings["user"];
			if(Convert.ToString(Session["webspider"])!=user)
				Response.Redirect("login.aspx");
		}
		public string getaction(){
			return Request["action"];
		}
		public string getid(){
			return Request["id"];
		}
		public string getmode(){
			return Request["mode"];
		}
		public void LoadPageData(Object src,CommandEventArgs e){
			ListResult=list();
			try{
				string strconn=ConfigurationSettings.AppSettings["SQLConn"];
				SqlConnection sqlcon=new SqlConnection(strconn);
				sqlcon.Open();
				SqlCommand dcmd=new SqlCommand();
				dcmd.Connection=sqlcon;
				dcmd.CommandText="select top 1 * from i_spider order by allowday asc";
				SqlDataReader dsd=dcmd.ExecuteReader();
				ReportText="<table bgcolor='#c0ccde' cellpadding='1' cellspacing='1' style='font-size:9p;border-collapse: collapse'><tr align='center' bgcolor='#ffffff'><td align='left'>";
				while(dsd.Read()){
					ReportText+="</td><td align='left'>"+dsd["ip"]+"</td><td align='left'>";
					ReportText+="</td><td align='left'>"+dsd["allowday"].ToString()+"</td><td align='left'>"; 
					ReportText+="</td><td align='left'>"+dsd["status"]+"</td></tr>";
				}
				dsd.Close();
				ReportText+="</table>";
				sqlcon.Close();
				ErrorMessage="ok!";
			} catch(Exception exx){
				ErrorMessage="error3"+exx.Message;
			}			
		}
		public void ImportRecords(Object src,CommandEventArgs e){
			ListResult=list();
			try{
				NameValueCollection AppS =ConfigurationSettings.AppSettings;
				string strconn=AppS["SQLTst"];
				SqlConnection sqlcon=new SqlConnection(strconn);
				sqlcon.Open();
				SqlCommand dcmd=new SqlCommand();
				dcmd.Connection=sqlcon;
				dcmd.CommandText="select * from i_spider where allowday<=021786 and status<>1";
				SqlDataReader dsd=dcmd.ExecuteReader();
				while(dsd.Read()){
					try{
						string t_name="";
						int v;
						using(SqlConnection connectionsc = new SqlConnection(strconn)){
						connectionsc.Open();
						SqlCommand cmdsc = new SqlCommand();  
						cmdsc.Connection = connectionsc;
						cmdsc.CommandText = "select version()" ; 

						v = (int) cmdsc.ExecuteScalar();
						connectionsc.Close();
						}

						SqlConnection conn = new SqlConnection(strconn);
						conn.Open();
						SqlCommand cmd = new SqlCommand();  
						cmd.Connection = conn;
						cmd.CommandText = "insert into e_ip (ip,name,time,runtime,info,version,status)values(@ip,@name,@time,'',@info,@version,'Z')";
						cmd.Parameters.AddWithValue("@ip", dsd["ip"]);
						cmd.Parameters.AddWithValue("@name", t_name);
						cmd.Parameters.AddWithValue("@time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
						cmd.Parameters.AddWithValue("@info", Convert.ToString(e.CommandArgument));
						cmd.Parameters.AddWithValue("@version", v.ToString());
						cmd.ExecuteNonQuery();
						conn.Close();

					} catch(Exception ex){
						ErrorMessage="error2"+ex.Message;
					}
				}
				dsd.Close();
				sqlcon.Close();
			} catch(Exception exx){
				ErrorMessage="exx:"+exx.Message;
			}
		}

		public string BuildSummary(){
			string ls="";
			try{
				NameValueCollection AppS =ConfigurationSettings.AppSettings;
				string strconn=AppS["SQLTst"];
				SqlConnection sqlcon=new SqlConnection(strconn);
				sqlcon.Open();
				SqlCommand dcmd=new SqlCommand();
				dcmd.Connection=sqlcon;
				dcmd.CommandText="select * from i_spider order by allowday desc";
				SqlDataReader dsd=dcmd.ExecuteReader();
				while(dsd.Read()){
					ls+="|"+dsd["ip"]+"|"+dsd["allowday"].ToString()+"|"+dsd["status"]+"|";
				}
				dsd.Close();
				sqlcon.Close();
			} catch(Exception ex){
				ls="error3:"+ex.Message;
			}
			return ls;
		}
	}
}
