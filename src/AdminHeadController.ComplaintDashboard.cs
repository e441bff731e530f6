/*
 * Two admin actions read active complaints from VWProductComplainMasters, newest first, and hand
 * filtered lists and counts to their views through ViewBag. Both need the Session "UserName5"
 * entry and otherwise redirect to the admin login. CRMDashboard splits complaints by status and
 * age, while All_Complain_List filters them by closing date.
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
        // GET: AdminHead
        #region Complain Dashboard
        public ActionResult CRMDashboard()
        {
            if (Session["UserName5"] != null)
            {
                // Active delivery men go to the view alongside the complaint data.
                var data = db.Tbl_DeliveryManMaster.Where(x => x.IsActive == true).ToList();
                ViewBag.del = data;

                DateTime TodayDate = DateTime.Now;
                var complaints = db.VWProductComplainMasters.Where(x => x.IsAsctive == true).OrderByDescending(x => x.ComplainDate).ToList();
                ViewBag.lst = complaints;
                var pending = complaints.Where(x => x.IsAsctive == true && x.Status == "Pending").ToList().Count();
                var close = complaints.Where(x => x.IsAsctive == true && x.Status == "Close").ToList().Count();
                var total = complaints.Where(x => x.IsAsctive == true).ToList().Count();
                // A pending complaint is overdue once two days have passed since it was filed, so
                // one filed at 09:00 becomes overdue at 09:00 two days later. The .Value call
                // assumes every pending complaint has a ComplainDate.
                var overdue = complaints.Where(x => x.IsAsctive == true && x.Status == "Pending" && x.ComplainDate.Value.AddDays(2) < DateTime.Now).ToList();
                ViewBag.user3 = overdue;



                ViewBag.info = pending;
                ViewBag.info2 = close;
                ViewBag.user2 = total;
                ViewBag.pt = complaints.Where(x => x.IsAsctive == true && x.Status == "Pending").ToList();
                ViewBag.ct = complaints.Where(x => x.IsAsctive == true && x.Status == "Close").ToList();
                // Pending complaints made before today.
                ViewBag.plt2 = complaints.Where(x => x.IsAsctive == true && x.Status == "Pending" && x.ComplainDate.Value.Date != DateTime.Now.Date).ToList();

                // "Delivered" is a third status, kept apart from the Pending and Close lists.
                var delv = complaints.Where(x => x.IsAsctive == true && x.Status == "Delivered").ToList();
                ViewBag.delv = delv;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }
        #endregion
        public ActionResult All_Complain_List(int? day, int? month, int? year)
        {
            if (Session["UserName5"] != null)
            {
                var AdminId = Convert.ToInt32(Session["AdminId"]);
                DateTime TodayDate = DateTime.Now;
                var data = db.VWProductComplainMasters.Where(x => x.IsAsctive == true).OrderByDescending(x => x.ComplainDate).ToList();
                // Day, month and year all positive keep only complaints closed on that exact date,
                // so day 5 and month 3 match closings on the 5th of March in the given year.
                // Complaints with no ClosingDate are dropped.
                if (year > 0 && month > 0 && day > 0)
                {
                    var data2 = data.Where(x => x.ClosingDate.HasValue && x.ClosingDate.Value.Day == day && x.ClosingDate.Value.Month == month && x.ClosingDate.Value.Year == year).ToList();
                    ViewBag.lst = data2;
                }
                // Month and year with no day keep every complaint closed in that month.
                if (year > 0 && month > 0 && day == null)
                {
                    var data2 = data.Where(x => x.ClosingDate.HasValue && x.ClosingDate.Value.Month == month && x.ClosingDate.Value.Year == year).ToList();
                    ViewBag.lst = data2;
                }
                // All zero or all absent shows every active complaint. Any other mix, such as a
                // year alone, leaves ViewBag.lst unset.
                if (year == 0 && month == 0 && day == 0)
                {
                    ViewBag.lst = data;
                }
                if (year == null && month == null && day == null)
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
    }
}
