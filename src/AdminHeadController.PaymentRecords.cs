/*
 * Loads payment and purchase data into ViewBag for two admin views, but only while the session
 * holds "UserName5"; otherwise it redirects to the admin login. BulkOrderUserPayDetail gathers
 * active products, the account record, payment masters and active bulk invoices for a registered
 * user, a distributor, or both. TotalPurchaseRecord lists active supplier payments newest first,
 * optionally narrowed to one day or one month.
 */
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;
using System.Data.Entity;

namespace CyveDex.Controllers
{
    public partial class AdminHeadController : Controller
    {
        /// <summary>
        /// The two ids are checked on their own, so if both are given the distributor block runs
        /// second and overwrites ViewBag.prd, user, inst and inv. ViewBag.data from the user block
        /// stays set. If neither id is given, the view gets no data.
        /// </summary>
        public ActionResult BulkOrderUserPayDetail(int? UserId, int? Disfk)
        {
            if (Session["UserName5"] != null)
            {
                if (UserId != null)
                {
                    var prd = db.Tbl_Product.Where(x => x.IsActive == true).ToList();
                    ViewBag.prd = prd;

                    var user = UserId;
                    // ViewBag.user holds the raw id, while the registration record goes into
                    // ViewBag.data.
                    ViewBag.user = user;

                    var data = db.Tbl_Registration.Where(x => x.IsActive == true && x.UID == UserId).FirstOrDefault();
                    ViewBag.data = data;

                    var inst = db.PaymentMasters.Where(x => x.cust_FK == UserId).ToList();
                    ViewBag.inst = inst;

                    var inv = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.UserPk == UserId).ToList();
                    ViewBag.inv = inv;
                }




                if (Disfk != null)
                {
                    var prd = db.Tbl_Product.Where(x => x.IsActive == true).ToList();
                    ViewBag.prd = prd;

                    var user = Disfk;
                    ViewBag.user = user;

                    var data2 = db.Tbl_Distributor.Where(x => x.IsActive == true && x.dist_pk == Disfk).FirstOrDefault();
                    // The distributor record goes into data2 rather than data, so the view has to
                    // check which of the two is set.
                    ViewBag.data2 = data2;

                    var inst = db.PaymentMasters.Where(x => x.DistFk == Disfk).ToList();
                    ViewBag.inst = inst;

                    var inv = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.DistFk == Disfk).ToList();
                    ViewBag.inv = inv;
                }


                return View();
            }

            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }



        public ActionResult TotalPurchaseRecord(int? day, int? month, int? year)
        {
            if (Session["UserName5"] != null)
            {
                // Every active row is loaded first and then filtered in memory. A row with a null
                // PayDate throws at .Value once a date filter applies.
                var data = db.VWSupplierPayMasters.Where(x => x.IsActive == true).OrderByDescending(x => x.PayDate).ToList();

                if (year > 0 && month > 0 && day > 0)
                {
                    var data1 = data.Where(x => x.PayDate.Value.Day == day && x.PayDate.Value.Month == month && x.PayDate.Value.Year == year).ToList();

                    ViewBag.data = data1;
                }

                // A null compared with > 0 is false, so year and month with no day keep that whole
                // month.
                if (year > 0 && month > 0 && day == null)
                {
                    var data1 = data.Where(x => x.PayDate.Value.Month == month && x.PayDate.Value.Year == year).ToList();

                    ViewBag.data = data1;
                }

                // Mixed inputs match no branch and leave ViewBag.data unset. Two examples are a
                // day without a month, or month=0 with a null year.
                if (year == 0 && month == 0 && day == 0)
                {
                    ViewBag.data = data;
                }

                if (year == null && month == null && day == null)
                {
                    ViewBag.data = data;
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
