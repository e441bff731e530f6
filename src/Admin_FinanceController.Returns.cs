/*
 * Two admin actions load pending order returns and bulk product returns into ViewBag, either
 * narrowed to one month of one year or unfiltered, and then render the matching view. Each checks
 * the "UserName2" session value and redirects to the admin login page when it is missing. Both
 * actions use the same branch logic.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class Admin_FinanceController : Controller
    {
       public ActionResult PurchaseReturn(int? Month,int? Year)
        {
            // Both sources are read fully into memory, so the month filters below run as LINQ to
            // Objects rather than in the database.
            var List = db.View_OrderList.OrderByDescending(x => x.OrderPk).ToList();

            var BP = db.VwReturnBukProducts.ToList();
            if (Session["UserName2"] != null)
            {
                // Filtering happens only when both values are positive. Mixed input such as
                // Month=3 with Year=null, or Year=0 with Month=null, matches no branch and leaves
                // both ViewBag entries unset.
                if (Year != null && Year > 0 && Month != null && Month > 0)
                {

                    var ReturnProductList = List.Where(x =>x.ReturnStatus == "Pending" && x.ReturnDate.Value.Year == Year && x.ReturnDate.Value.Month == Month).ToList();
                    ViewBag.ReturnProductList = ReturnProductList;

                    // Unlike the unfiltered branches, the dated bulk list keeps only rows whose
                    // OrderBY is "Admin".
                    var rt = BP.Where(x => x.retrunDate.Value.Year == Year && x.retrunDate.Value.Month == Month && x.OrderBY == "Admin").ToList();
                    ViewBag.rt = rt;
                }
                // Year=0 with Month=0 acts as an explicit "all months" choice and gives the same
                // lists as leaving both out.
                if (Year == 0 && Month == 0)
                {
                    var ReturnProductList = List.Where(x => x.ReturnStatus == "Pending").ToList();
                    ViewBag.ReturnProductList = ReturnProductList;

                    var rt = BP;
                    ViewBag.rt = rt;
                }
                if(Year==null && Month == null)
                {
                    var ReturnProductList = List.Where(x => x.ReturnStatus == "Pending").ToList();
                    ViewBag.ReturnProductList = ReturnProductList;

                    var rt = BP;
                    ViewBag.rt = rt;
                }
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }

        /// <summary>
        /// Same filtering as PurchaseReturn, but the login check runs before any data is loaded.
        /// </summary>
        public ActionResult SaleReturn(int? Year, int? Month)
        {
            if (Session["UserName2"] != null)
            {
                var List = db.View_OrderList.OrderByDescending(x => x.OrderPk).ToList();

                var BP = db.VwReturnBukProducts.ToList();

                if (Year != null && Year > 0 && Month != null && Month > 0)
                {

                    var ReturnProductList = List.Where(x => x.ReturnStatus == "Pending" && x.ReturnDate.Value.Year == Year && x.ReturnDate.Value.Month == Month).ToList();
                    ViewBag.ReturnProductList = ReturnProductList;

                    var rt = BP.Where(x => x.retrunDate.Value.Year == Year && x.retrunDate.Value.Month == Month && x.OrderBY == "Admin").ToList();
                    ViewBag.rt = rt;
                }
                if (Year == 0 && Month == 0)
                {
                    var ReturnProductList = List.Where(x => x.ReturnStatus == "Pending").ToList();
                    ViewBag.ReturnProductList = ReturnProductList;

                    var rt = BP;
                    ViewBag.rt = rt;
                }
                if (Year == null && Month == null)
                {
                    var ReturnProductList = List.Where(x => x.ReturnStatus == "Pending").ToList();
                    ViewBag.ReturnProductList = ReturnProductList;

                    var rt = BP;
                    ViewBag.rt = rt;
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
