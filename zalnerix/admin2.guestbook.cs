using System;
using System.Configuration;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Data.SqlClient;


#region 頁面功能說明
/*
 * <<留言板回復管理頁>>
 * 
 * 留言板回復管理頁
 * 
 */
#endregion
namespace zalnerix
{
	public partial class admin2 : System.Web.UI.Page
	{
        private static string Enc(object value)
        {
            return HttpUtility.HtmlEncode(Convert.ToString(value));
        }

        #region list()
        public string list()
        {
            //設定連線字串
            string m = "";
            try
            {
                string constring = ConfigurationSettings.AppSettings["connstr"];
                SqlConnection conn = new SqlConnection(constring);
                string cmd;
                SqlCommand myc = new SqlCommand();

                conn.Open();
                myc.Connection = conn;
                cmd = "select count(*) as cc from user2";
                myc.CommandText = cmd;
                int cc = 0;

                SqlDataReader dr1 = myc.ExecuteReader();
                while (dr1.Read())
                    cc = Int32.Parse(dr1["cc"].ToString());
                dr1.Close();

                cmd = "select * from user2";
                myc.CommandText = cmd;
                SqlDataReader dr2 = myc.ExecuteReader();

                string last = "";
                string account = "";
                string name = "";
                string lastv = "";
                while (dr2.Read())
                {
                    lastv = dr2["L_user1_id"].ToString();
                    if (last == "")
                    {
                        m += "<table width=\"700\" border=\"1\" cellspacing=\"0\" bordercolordark=\"#FFFFFF\" bgcolordark=\"#CCCCCC\" cellpadding=\"0\" bordercolorlight=\"#000000\">";
                        m += "<tr>";
                                                if(lastv == getid())
                            if (getaction() == "update")
                                m += "<td width=\"60\" height=\"25\" bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["L_user1_id"]) + "</td>";

                        m += "<td width=\"40\" height=\"25\" bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["D_useyear"]) + "</td>";
                        m += "<td width=\"40\" height=\"25\" bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["D_usemonth"]) + "</td>";
                        m += "<td width=\"40\" height=\"25\" bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["D_useday"]) + "</td>";
                        m += "<td width=\"42\" height=\"25\" bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["D_usetime"]) + "</td>";
                        m += "<td width=\"40\" height=\"25\" bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["N_lastuser"]) + "</td>";

                        if (dr2["N_lastuser"].ToString() == "")
                        {
                            m += "<td width=\"80\" height=\"25\" bgColor=\"#BEE553\" >";
                            m += "<input name=\"action\" type=\"radio\" value=\"加上\"> 加上 ";
                            m += "<input name=\"action\" type=\"radio\" value=\"修改\"> 修改 ";
                            m += "<input name=\"action\" type=\"radio\" value=\"刪除\"> 刪除 </td>";
                        }
                        else
                        {
                            m += "<td width=\"80\" height=\"25\" bgColor=\"#BEE553\">" + Enc(dr2["N_lastuser"]) + "修改</td>";
                        }

                        m += "<td width=\"57\" height=\"25\" bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["L_user1_id"]) + "</td>";
                        m += "<td width=\"80\" height=\"25\"  bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["user_account"]) + "</td>";
                        m += "<td width=\"80\" height=\"25\"  bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["user_name"]) + "</td>";

                        string sql1 = "select user_account,user_name from user1 where L_user1_id=@id";
                        SqlCommand myc1 = new SqlCommand(sql1, conn);
                        myc1.Parameters.AddWithValue("@id", dr2["N_user"]);
                        account = "";
                        name = "";
                        SqlDataReader dr3 = myc1.ExecuteReader();
                        while (dr3.Read())
                        {
                            account = dr3["user_account"].ToString();
                            name = dr3["user_name"].ToString();
                        }
                        dr3.Close();

                        m += "<td width=\"84\" height=\"25\"  bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["N_user"]) + "</td>";
                        m += "<td width=\"80\" height=\"25\"  bgColor=\"#BEE553\" align=\"center\">" + Enc(account) + "</td>";
                        m += "<td width=\"80\" height=\"25\" bgColor=\"#BEE553\">" + Enc(name) + "</td>";

                        m += "<td width=\"150\" height=\"25\" bgColor=\"#BEE553\"><div align=\"right\">";

                        m += "<a href=\"/admin.aspx\">回滾動首頁</a></div></td>";
                        m += "</tr><tr>";
                        m += "<td width=\"700\" height=\"25\" bgColor=\"#BEE553\" colspan=\"14\">功能說明：" + Enc(dr2["A_useitem"]) + "</td>";
                        m += "</tr>";
                        m += "</table>";
                    }
                    else
                    {
                        string last_new = dr2["L_user1_id"].ToString();

                        if (last_new != last)
                        {
                            m += "<table width=\"700\" border=\"1\" cellspacing=\"0\" bordercolordark=\"#FFFFFF\" bgcolordark=\"#CCCCCC\" cellpadding=\"0\" bordercolorlight=\"#000000\">";
                            m += "<tr>";

                                if (getaction() == "update")


                                    m += "<td width=\"60\" height=\"25\" bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["L_user1_id"]) + "</td>";

                            m += "<td width=\"40\" height=\"25\" bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["D_useyear"]) + "</td>";
                            m += "<td width=\"40\" height=\"25\" bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["D_usemonth"]) + "</td>";
                            m += "<td width=\"40\" height=\"25\" bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["D_useday"]) + "</td>";
                            m += "<td width=\"42\" height=\"25\" bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["D_usetime"]) + "</td>";
                            m += "<td width=\"40\" height=\"25\" bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["N_lastuser"]) + "</td>";
                            if (dr2["N_lastuser"].ToString() == "")
                            {
                                m += "<td width=\"80\" height=\"25\" bgColor=\"#BEE553\" >";
                                m += "<input name=\"action\" type=\"radio\" value=\"加上\"> 加上 ";
                                m += "<input name=\"action\" type=\"radio\" value=\"修改\"> 修改 ";
                                m += "<input name=\"action\" type=\"radio\" value=\"刪除\"> 刪除 </td>";
                            }
                            else
                            {
                                m += "<td width=\"80\" height=\"25\" bgColor=\"#BEE553\"><font color=\"red\">" + Enc(dr2["N_lastuser"]) + "</font></td>";
                            }

                            m += "<td width=\"57\" height=\"25\" bgColor=\"#BEE553\"  align=\"center\">" + Enc(dr2["L_user1_id"]);
                            m += "<input name=\"id\" type=\"hidden\" value=\"" + Enc(dr2["L_user1_id"]) + "\"></td>";
                            m += "<td width=\"80\" height=\"25\"  bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["user_account"]) + "</td>";
                            m += "<td width=\"80\" height=\"25\"  bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["user_name"]) + "</td>";

                            string sql1 = "select user_account,user_name from user1 where L_user1_id=@id";
                            SqlCommand myc1 = new SqlCommand(sql1, conn);
                            myc1.Parameters.AddWithValue("@id", dr2["N_user"]);
                            account = "";
                            name = "";
                            SqlDataReader dr3 = myc1.ExecuteReader();
                            while (dr3.Read())
                            {
                                account = dr3["user_account"].ToString();
                                name = dr3["user_name"].ToString();
                            }
                            dr3.Close();

                            m += "<td width=\"84\" height=\"25\"  bgColor=\"#BEE553\" align=\"center\">" + Enc(dr2["N_user"]) + "</td>";
                            m += "<td width=\"80\" height=\"25\"  bgColor=\"#BEE553\" align=\"center\">" + Enc(account) + "</td>";
                            m += "<td width=\"80\" height=\"25\" bgColor=\"#BEE553\">" + Enc(name) + "</td>";

                            m += "<td width=\"150\" height=\"25\" bgColor=\"#BEE553\"><div align=\"right\">";

                            if (getid() == last_new || getaction() == "delete")
                            {
                                m += "<a href=\"/admin.aspx\">回滾動首頁</a></div></td>";
                            }
                            else
                            {
                                m += "<a href=\"/admin.aspx\">回滾動首頁</a></div></td>";
                            }
                            m += "</tr><tr>";
                            m += "<td width=\"700\" height=\"25\" bgColor=\"#BEE553\" colspan=\"14\">功能說明：" + Enc(dr2["A_useitem"]) + "</td>";
                            m += "</tr>";
                            m += "</table>";
                        }
                        else
                        {
                            m += "<tr>";
                            m += "<td height=\"25\" bgColor=\"#BEE553\">效信者：";
                            m += "<input name=\"id\" type=\"hidden\" value=\"" + Enc(dr2["L_user1_id"]) + "\">";
                            m += Enc(dr2["user_account"]);
                            m += "<input name=\"name\" type=\"hidden\" value=\"" + Enc(dr2["user_account"]) + "\"></td>";
                            m += "<td height=\"25\" bgColor=\"#BEE553\">姓名：";
                            m += Enc(dr2["user_name"]);
                            m += "<input name=\"name\" type=\"hidden\" value=\"" + Enc(dr2["user_name"]) + "\"></td>";
                            m += "<td height=\"25\" colspan=\"3\" bgColor=\"#BEE553\">E-Mail：";
                            m += Enc(dr2["email"]);
                            m += "</td>";

                            m += "<td height=\"25\" colspan=\"2\" bgColor=\"#BEE553\">URL：";
                            m += Enc(dr2["URL"]);
                            m += "<input name=\"URL\" type=\"hidden\" value=\"" + Enc(dr2["URL"]) + "\"></td>";
                            m += "<td height=\"25\" colspan=\"5\" bgColor=\"#BEE553\">所在國家：";
                            m += Enc(dr2["country"]);
                            m += "</td>";
                            m += "</tr>";
                            m += "<tr>";
                            m += "<td height=\"25\" colspan=\"3\" bgColor=\"#BEE553\">Word：";
                            m += Enc(dr2["skill1"]);
                            m += "</td>";

                            m += "<td height=\"25\" colspan=\"3\" bgColor=\"#BEE553\">PowerPoint：";
                            m += Enc(dr2["skill2"]);
                            m += "</td>";
                            m += "<td height=\"25\" colspan=\"5\" bgColor=\"#BEE553\">Acess：";
                            m += Enc(dr2["skill3"]);
                            m += "</td>";
                            m += "<td height=\"25\" colspan=\"3\" bgColor=\"#BEE553\">表格型式：";
                            m += Enc(dr2["table_format"]);
                            m += "</td>";
                            m += "</tr>";
                            m += "<tr>";
                            m += "<td height=\"25\" colspan=\"6\" bgColor=\"#BEE553\">內文型式：";
                            m += Enc(dr2["data_format"]);
                            m += "</td>";

                            m += "<td height=\"25\" colspan=\"8\" bgColor=\"#BEE553\">表單型態：";
                            m += Enc(dr2["form_format"]);
                            m += "</td>";
                            m += "</tr>";
                            m += "<tr>";
                            m += "<td height=\"25\" colspan=\"5\" bgColor=\"#BEE553\">功能需求：";
                            m += Enc(dr2["user_function"]);
                            m += "</td>";

                            m += "<td height=\"25\" colspan=\"9\" bgColor=\"#BEE553\">備註：";
                            m += Enc(dr2["user_memo"]);
                            m += "<input name=\"D_useyear\" type=\"hidden\" value=\"" + Enc(dr2["D_useyear"]) + "\">";
                            m += "<input name=\"D_usemonth\" type=\"hidden\" value=\"" + Enc(dr2["D_usemonth"]) + "\">";
                            m += "<input name=\"D_useday\" type=\"hidden\" value=\"" + Enc(dr2["D_useday"]) + "\">";
                            m += "<input name=\"D_usetime\" type=\"hidden\" value=\"" + Enc(dr2["D_usetime"]) + "\"></td>";
	                        m += "</tr>";

                            if (getid() == dr2["L_user1_id"].ToString() && getaction() == "delete")
                                m += "</table>";




                            //判斷留言是否有回覆
                            string sql2 = "select * from replys2 where n_user2=@id";
	                        SqlCommand myc2=new SqlCommand(sql2,conn);
                            myc2.Parameters.AddWithValue("@id", dr2["L_user1_id"]);
	                        SqlDataReader dr4=myc2.ExecuteReader(); 
	                        while(dr4.Read())
	                        {
                                m += "<tr>";
                                m += "<td height=\"25\" bgColor=\"#E1C7A8\"> <img src=\"images/redarrow_dot.gif\" width=\"4\" height=\"7\">留言回覆</td>";
                                m += "<td height=\"25\" colspan=\"13\" bgColor=\"#E1C7A8\"> 留言編號:";
                                    m += Enc(dr4["L_replyid"]);
                                    m += "</td>";
		                        m += "</tr>";

                                m += "<tr>";
                                m += "<td height=\"25\" bgColor=\"#E1C7A8\">效信者EMail：";
		                        m += Enc(dr4["reply_email"]);
		                        m += "</td>";
		                        m += "<td height=\"25\" colspan=\"2\" bgColor=\"#E1C7A8\">效信者姓名：";
		                        m += Enc(dr4["reply_name"]);
		                        m += "</td>";
		                        m += "<td height=\"25\" colspan=\"2\" bgColor=\"#E1C7A8\">效信日期：";
		                        m += Enc(dr4["reply_date"]);
		                        m += "</td>";
		                        m += "<td height=\"25\" colspan=\"8\" bgColor=\"#E1C7A8\">合作態度：";
		                        m += Enc(dr4["cooperate"]);
		                        m += "</td>";
		                        m += "</tr>";

                                m += "<tr>";
                                m += "<td height=\"25\" colspan=\"14\" bgColor=\"#E1C7A8\">回覆留言：";
		                        m += Enc(dr4["reply_message"]);
		                        m += "</td>";
		                        m += "</tr>";

                                if (getid() == dr4["n_user2"].ToString() && getaction() == "delete")
                                    m += "</table>";
	                        }
	                        dr4.Close();

	                        last=dr2["L_user1_id"].ToString();
	                        m += "</tr>";
	                        m += "</table>";
	                        m += "<table width=\"690\" height=\"25\" border=\"0\" align=\"center\" cellspacing=\"0\" bordercolordark=\"#FFFFFF\" bgcolordark=\"#CCCCCC\" cellpadding=\"0\" bordercolorlight=\"#000000\">";
	                        m += "<tr>";
	                        m += "<td height=\"25\" align=\"center\" valign=\"middle\" width=\"688\">";
	                        m += "<hr size=\"1\" style=\"BORDER-TOP-WIDTH:1px; BORDER-LEFT-WIDTH:1px; BORDER-BOTTOM-WIDTH:1px; BORDER-RIGHT-WIDTH:1px; border-style:dotted; border-color:#999999\"></td>";
	                        m += "</tr>";
	                        m += "</table>";

                        }
                    }
                    last = dr2["L_user1_id"].ToString();
                }
                //一次取一筆，直至取空值
                dr2.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                ErrorMessage = "錯誤訊息：" + e.Message;
                return "<table width=\"800\"><tr><td>目前尚無資料</td></tr></table>";
            }
            return m;
        }
        #endregion
	}
}
