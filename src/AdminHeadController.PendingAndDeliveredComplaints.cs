/*
 * Backs three admin pages that need Session["UserName5"] and otherwise redirect to the AdminLogin
 * action of Home. Each list action puts the active delivery staff in ViewBag.del. It then loads
 * complaints of the chosen status from VWProductComplainMasters into memory, newest ComplainDate
 * first. It narrows them by day, month and year and puts the result in ViewBag.lst for the view.
 * The dashboard action only checks the session.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class AdminHeadController : Controller
    {
        /// <summary>
        /// Lists active pending complaints, newest complaint first, with the active delivery staff
        /// for the view. Filters apply to the complaint date.
        /// </summary>
        public ActionResult PendinComplaim_List(int? day, int? month, int? year)
        {
            // Without this session value the user goes to the login page instead of the view.
            if (Session["UserName5"] != null)
            {
                int adminId = Convert.ToInt32(Session["AdminId"]);
                DateTime today = DateTime.Now;
                // ToList runs the query at once, so the view gets a list that is already loaded.
                var delivery = db.Tbl_DeliveryManMaster.Where(x => x.IsActive == true).ToList();
                ViewBag.del = delivery;


                var data = db.VWProductComplainMasters.Where(x => x.IsAsctive == true && x.Status == "Pending").OrderByDescending(x => x.ComplainDate).ToList();

                // A null argument fails "> 0", so all three values must be given and positive. For
                // example, 5, 3, 2024 keeps complaints made on 5 March 2024.
                if (year > 0 && month > 0 && day > 0)
                {
                    var filter = data.Where(x => x.ComplainDate.Value.Day == day && x.ComplainDate.Value.Month == month && x.ComplainDate.Value.Year == year).ToList();
                    ViewBag.lst = filter;
                }
                // The month filter needs day to be absent. A day of 0 matches neither this branch
                // nor the first one.
                if (year > 0 && month >0 && day == null)
                {
                    var filter = data.Where(x => x.ComplainDate.Value.Month == month && x.ComplainDate.Value.Year == year).ToList();
                    ViewBag.lst = filter;
                }
                // Year alone needs month and day passed as 0, not left null. For example, year
                // 2024 with month 0 and day 0 keeps every complaint made in 2024.
                if (year > 0 && month == 0 && day == 0)
                {
                    var filter = data.Where(x => x.ComplainDate.Value.Year == year).ToList();
                    ViewBag.lst = filter;
                }
                // With no arguments the whole list is shown. Other mixes, such as a year with no
                // month, match no branch and leave ViewBag.lst unset.
                if (!year.HasValue && !month.HasValue && !day.HasValue)
                {
                    ViewBag.lst = data;
                }

                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        /// <summary>
        /// Filtering uses ClosingDate, but the order still comes from ComplainDate. Results
        /// therefore run by complaint date, not closing date.
        /// </summary>
        public ActionResult DeliverComplaim_List(int? day, int? month, int? year)
        {
            if (Session["UserName5"] != null)
            {
                int adminId = Convert.ToInt32(Session["AdminId"]);
                DateTime today = DateTime.Now;
                var delivery = db.Tbl_DeliveryManMaster.Where(x => x.IsActive == true).ToList();
                ViewBag.del = delivery;

                // Delivered and closed complaints share one list. It uses the same date filter
                // rules as the pending list, on ClosingDate.
                var data = db.VWProductComplainMasters.Where(x => x.IsAsctive == true && (x.Status == "Delivered" || x.Status == "Close")).OrderByDescending(x => x.ComplainDate).ToList();

                if (year > 0 && month > 0 && day > 0)
                {
                    // A complaint with no ClosingDate gives null here, which never equals the
                    // argument. Such complaints drop out of every filtered result.
                    var filter = data.Where(x => x.ClosingDate?.Day == day && x.ClosingDate?.Month == month && x.ClosingDate?.Year == year).ToList();
                    ViewBag.lst = filter;
                }
                if (year > 0 && month > 0 && day == null)
                {
                    var filter = data.Where(x => x.ClosingDate?.Month == month && x.ClosingDate?.Year == year).ToList();
                    ViewBag.lst = filter;
                }
                if (year > 0 && month == 0 && day == 0)
                {
                    var filter = data.Where(x => x.ClosingDate?.Year == year).ToList();
                    ViewBag.lst = filter;
                }
                if (!year.HasValue && !month.HasValue && !day.HasValue)
                {
                    ViewBag.lst = data;
                }
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        /// <summary>
        /// Shows the report dashboard to a logged-in admin and loads no data.
        /// </summary>
        public ActionResult ReportDashboard()
        {
            if (Session["UserName5"] != null)
            {
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
    }
}
