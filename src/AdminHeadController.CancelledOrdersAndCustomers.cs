/*
 * Admin-only pages that list orders, customers and distributors. Each action checks the
 * "UserName5" session key and, if it is missing, redirects to Home's AdminLogin. Otherwise it
 * reads rows through the shared db context, puts them in ViewBag entries and returns the default
 * view. Cancelled orders can be filtered by year and month and are cut down to one row per order
 * number.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class AdminHeadController : Controller
    {
        /// <summary>
        /// Year and Month choose the filter. Both positive narrows the list to that month, and both
        /// zero or both null lists every cancelled order. Any other mix, such as Year=2 with Month
        /// null, leaves CancelOrderList unset.
        /// </summary>
        public ActionResult CancelOrderList(int? Year, int? Month)
        {
            // Loads every order row into memory, highest OrderPk first, so the filtering below
            // runs in memory rather than in the database.
            List<View_OrderList> orders = db.View_OrderList.OrderByDescending(x => x.OrderPk).ToList();

            if (Session["UserName5"] != null)
            {
                var query = orders.GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();

                if (Year > 0 && Month > 0)
                {
                    // Grouping by OrderNo and keeping the highest OrderPk leaves one row per order
                    // number.
                    var cancelled = orders.Where(x => x.OrderStatus == "Cancel" && x.OrderDate.Value.Year == Year && x.OrderDate.Value.Month == Month).GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.CancelOrderList = cancelled;
                }
                // Zero for both gives the same unfiltered list as the null branch below.
                if (Year == 0 && Month == 0)
                {
                    var cancelled = orders.Where(x => x.OrderStatus == "Cancel").GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.CancelOrderList = cancelled;
                }
                if (Year == null && Month == null)
                {
                    var cancelled = orders.Where(x => x.OrderStatus == "Cancel").GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.CancelOrderList = cancelled;
                }
                return View();
            }
            return RedirectToAction("AdminLogin", "Home");
        }
        public ActionResult RegisterUserList()
        {
            if (Session["UserName5"] != null)
            {
                var data = db.Tbl_Registration.Where(x => x.IsActive == true).ToList();
                ViewBag.data = data;
                return View();
            }
            return RedirectToAction("AdminLogin", "Home");
        }
        /// <summary>
        /// Gathers the customer's active registration (null when nothing matches), along with their
        /// payment records and active bulk invoices, and all active products for the form.
        /// </summary>
        public ActionResult BulkOrderByAdmin(int? UserId)
        {
            if (Session["UserName5"] != null)
            {
                var prd = db.Tbl_Product.Where(x => x.IsActive == true).ToList();
                ViewBag.prd = prd;
                ViewBag.user = UserId;
                var us = db.Tbl_Registration.Where(x => x.IsActive == true && x.UID == UserId).FirstOrDefault();
                ViewBag.data = us;
                var inst = db.PaymentMasters.Where(x => x.cust_FK == UserId).ToList();
                ViewBag.inst = inst;
                var inv = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.UserPk == UserId).ToList();
                ViewBag.inv = inv;
                return View();
            }
            return RedirectToAction("AdminLogin", "Home");
        }

        // GET: AdminHead
        public ActionResult DistributorList()
        {
            if (Session["UserName5"] != null)
            {
                var lst = db.Tbl_Distributor.Where(x => x.IsActive == true).ToList();
                ViewBag.lst = lst;
                return View();
            }
            return RedirectToAction("AdminLogin", "Home");
        }
    }
}
