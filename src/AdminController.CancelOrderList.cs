/*
 * Builds the admin list of orders with a given status, optionally narrowed to one year and month,
 * keeping one row per order number; sessions without a user name are sent to the admin login.
 */
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class AdminController : Controller
    {
        public ActionResult CancelOrderList(string orderStatus, int? Year, int? Month)
        {
            var orders = db.View_OrderList.OrderByDescending(x => x.OrderPk).ToList();
            // The whole view is loaded before this check, which only chooses between rendering and
            // redirecting.
            if (Session["UserName"] != null)
            {
                var CO = orders.GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                if (Year > 0 && Month > 0)
                {
                    // Each order number keeps only its row with the largest OrderPk; a null Year
                    // or Month makes the lifted comparison false, skipping this branch.
                    var V = orders.Where(x => x.OrderStatus == orderStatus && x.OrderDate.Value.Year == Year && x.OrderDate.Value.Month == Month).GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.CancelOrderList = V;
                }

                if (Year == 0 && Month == 0)
                {
                    var C = orders.Where(x => x.OrderStatus == orderStatus).GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.CancelOrderList = C;
                }

                // Any other mix, such as a year with no month, leaves ViewBag.CancelOrderList
                // unset.
                if (Year == null && Month == null)
                {
                    var N = orders.Where(x => x.OrderStatus == orderStatus).GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.CancelOrderList = N;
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
