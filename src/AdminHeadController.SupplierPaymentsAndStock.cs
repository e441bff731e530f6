/*
 * Serves admin report and stock pages. Each action first checks that Session["UserName5"] is set.
 * It then reads rows from database views through db, filters or groups them in memory, and passes
 * the result to its view through ViewBag. Sales records are filtered by transfer date. Supplier
 * payments are either reduced to the latest payment per supplier or listed for one supplier
 * together with that supplier's ordered products. The stock pages split admin-ordered products by
 * whether available quantity meets the minimum. Callers without a session are sent to
 * Home/AdminLogin.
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
        public ActionResult TotalSaleRecord(int? day, int? month, int? year)
        {
            if (Session["UserName5"] != null )
            {
                // All rows are loaded newest first, and each filter below runs in memory on this
                // list, so the chosen subset keeps the descending order.
                var records = db.vw_Fund2_master.OrderByDescending(x => x.transferdate).ToList();

                // Comparing a null int? with a number gives false, so this branch needs all three
                // parts present and above zero, e.g. day=12, month=3 and a year.
                if (year > 0 && month > 0 && day > 0)
                {
                    var fdata = records.Where(x => x.transferdate.Value.Day == day && x.transferdate.Value.Month == month && x.transferdate.Value.Year == year).ToList();

                    ViewBag.data = fdata;
                }

                // With no day, the whole month of that year is kept. Combinations that match no
                // branch, such as only a year, leave ViewBag.data unset.
                if (year > 0 && month > 0 && day == null)
                {
                    var fdata = records.Where(x => x.transferdate.Value.Month == month && x.transferdate.Value.Year == year).ToList();
                    ViewBag.data =fdata;
                }

                if (year == 0 && month == 0 && day == 0)
                {

                    ViewBag.data = records;
                }

                if (year == null && month == null && day == null)
                {

                    ViewBag.data = records;
                }


                return View();
            }

            return RedirectToAction("AdminLogin", "Home");
        }

        public ActionResult PaidPayToSupplierList()
        {

            if (Session["UserName5"] != null)
            {
                // ToList runs first, so the grouping happens in memory. For each supplier it keeps
                // the row with the latest PayDate, giving one row per supplier.
                var sup =db.VWSupplierPayMasters.Where(x=>x.IsActive==true).ToList().GroupBy(x=>x.SuppliearFk).Select(x=>x.OrderByDescending(y=>y.PayDate).FirstOrDefault()).ToList();

                ViewBag.sup = sup;

                return View();
            }
            return RedirectToAction("AdminLogin", "Home");
        }

        public ActionResult totalPaidToSupplier(int? SupPk)
        {
            if (Session["UserName5"] != null)
            {
                var sup = db.VWSupplierPayMasters.Where(x => x.IsActive == true && x.SuppliearFk==SupPk).OrderByDescending(x=>x.PayDate).ToList();

                ViewBag.sup = sup;


                // Order lines are matched on Supp_fk, the same supplier key used for the payments
                // above.
                var order = db.tbl_OrderProduct.Where(x=>x.IsActive==true && x.Supp_fk==SupPk).ToList();

                ViewBag.order = order;

                return View();
            }

            return RedirectToAction("AdminLogin", "Home");
        }





        public ActionResult InventoryDashboard()
        {
            if (Session["UserName5"] != null)
            {
                return View();
            }

            return RedirectToAction("AdminLogin", "Home");
        }

        public ActionResult Stock_In(int? prd)
        {
            if (Session["UserName5"] != null)
            {
                int ad = Convert.ToInt32(Session["AdminId"]);
                // Stock_In takes admin-ordered products whose available quantity is at or above
                // the minimum. Stock_Out takes the rest.
                var req = db.VWAvialProducts.Where(x => x.IsActive == true && x.availQntt >= x.minQntt && x.orderBy == "Admin").OrderByDescending(x => x.cdate).ToList();
                ViewBag.req = req;

                return View();
            }

            // Instead of a redirect, this returns a script that shows an alert and then navigates
            // to the login page.
            return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
        }

        public ActionResult Stock_Out(int? prd)
        {
            if (Session["UserName5"] != null)
            {
                int ad = Convert.ToInt32(Session["AdminId"]);
                var req = db.VWAvialProducts.Where(x => x.IsActive == true && x.availQntt < x.minQntt && x.orderBy=="Admin").ToList();
                ViewBag.req = req;

                if (prd!=null)
                {
                    // The lookup searches only the below-minimum list, so uData is null when prd
                    // is not in it.
                    var data = req.Where(x => x.IsActive == true && x.productFk == prd).FirstOrDefault();
                    ViewBag.uData = data;
                }
                return View();
            }

            return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
        }
    }
}
