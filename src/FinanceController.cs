/*
 * Lists received payments for admins: Purchase_Payment checks the session and rejects placeholder
 * month or year picks. It then turns the day, month and year parameters into integers and picks
 * one query over VWOrderProductMasters by which of them are non-zero. The result goes to the view
 * through ViewBag.lst.
 */
using Spire.Xls;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;
namespace CyveDex.Controllers
{
    public class FinanceController : Controller
    {
        MisaroEntities2 db = new MisaroEntities2();
        CultureInfo cult = new CultureInfo("hi-IN");
        // GET: Finance
        // admin dashboard
        public ActionResult Fn_Dashboard()
        {
            return View();
        }
        #region recieved_payments
        // recievd payment
        public ActionResult Purchase_Payment(string filter,string month, string year, string date)
        {
            // Without a "UserName2" session value the user gets a script that alerts and sends the
            // browser to /Home/AdminLogin.
            if (Session["UserName2"] != null)
            {
                // This runs before the conversions below, which would throw on the placeholder
                // text.
                if (year == "-- Select Here --" || month == "-- Select Here --")
                {
                    return Content("<script>alert('Please Select Month And Year...');window.location.href='/Finance/Purchase_Payment'</script>");
                }
                else
                {
                    // Convert.ToInt32 gives 0 for a null string, so an omitted part means no
                    // filter on it; non-numeric text throws FormatException.
                    int mn = Convert.ToInt32(month);
                    int yr = Convert.ToInt32(year);
                    int dt = Convert.ToInt32(date);
                    // With no filter value the date parameters are ignored and every active order
                    // with an amount is listed, in descending Oerder_pk order.
                    if(filter == null)
                    {
                        var lst = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.Amount != null).OrderByDescending(x => x.Oerder_pk).ToList();
                        ViewBag.lst = lst;
                    }
                    if (filter!=null)
                    {
                        // For example, dt=5, mn=3, yr=2024 keeps only payments received on the 5th
                        // of March 2024.
                        if (dt!=0 && mn!=0 && yr!=0 )
                        {
                            var lst = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.Amount != null && x.Recieve_date.Value.Day==dt && x.Recieve_date.Value.Month == mn && x.Recieve_date.Value.Year == yr).OrderByDescending(x => x.Oerder_pk).ToList();
                            ViewBag.lst = lst;
                        }
                        else if (mn != 0 && yr != 0)
                        {
                            var lst = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.Amount != null && x.Recieve_date.Value.Month == mn && x.Recieve_date.Value.Year == yr).OrderByDescending(x => x.Oerder_pk).ToList();
                            ViewBag.lst = lst;
                        }
                        else if (mn == 0 && yr != 0)
                        {
                            var lst = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.Amount != null && x.Recieve_date.Value.Year == yr).OrderByDescending(x => x.Oerder_pk).ToList();
                            ViewBag.lst = lst;
                        }
                        else if (mn == 0 && yr == 0)
                        {
                            var lst = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.Amount != null ).OrderByDescending(x => x.Oerder_pk).ToList();
                            ViewBag.lst = lst;
                        }
                    }
                    return View();
                }

            }
            else
            {
                 return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }
        }
        #endregion 
    }
}
