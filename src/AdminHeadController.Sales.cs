/*
 * Builds the admin sales list. With a UserName5 session, it loads admin fund rows and active bulk
 * invoices, narrows the fund rows by the given day, month and year, and passes both to the view
 * through ViewBag; otherwise it redirects to the admin login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class AdminHeadController : Controller
    {
        public ActionResult SaleList(int? day, int? month, int? year)
        {
            if (Session["UserName5"] != null)
            {
                int Pk = Convert.ToInt32(Session["AdminId"]);
                // ToList loads every admin fund row from order 1000 on once, so the date filters
                // below run in memory.
                List<vw_Fund2_master> fund = db.vw_Fund2_master.Where(x => x.FundMaster == "Admin" && x.order_no >= 1000).ToList();
                // Grouping by UserPk keeps one active bulk invoice row per user for the view.
                List<VWBulkInvoiceMaster> bulk = db.VWBulkInvoiceMasters.Where(x=>x.IsActive==true).ToList().GroupBy(x => x.UserPk).Select(x => x.OrderByDescending(y => y.UserPk).FirstOrDefault()).ToList();
                ViewBag.bulk = bulk;
                // At most one branch matches per call; combinations matching none, such as a year
                // with a null month, leave ViewBag.data unset.
                if (year > 0 && month > 0 && day > 0)
                {
                    List<vw_Fund2_master> byDay = fund.Where(x => x.cdate.Value.Day == day && x.cdate.Value.Month == month && x.cdate.Value.Year == year).ToList();
                    ViewBag.data = byDay;
                }
                // A month given with no day (day null) filters on month and year only.
                if (year > 0 && month > 0 && day == null)
                {
                    List<vw_Fund2_master> byMonth = fund.Where(x => x.cdate.Value.Month == month && x.cdate.Value.Year == year).ToList();
                    ViewBag.data = byMonth;
                }
                // The year-only case needs month and day passed as 0, not omitted.
                if (year > 0 && month == 0 && day == 0)
                {
                    List<vw_Fund2_master> byYear = fund.Where(x => x.cdate.Value.Year == year).ToList();
                    ViewBag.data = byYear;
                }
                if (year == null && month == null && day == null)
                {
                    ViewBag.data = fund;
                }
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
    }
}
