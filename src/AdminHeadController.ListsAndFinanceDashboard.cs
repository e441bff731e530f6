/*
 * Serves admin pages that list active products, banners, promo codes, delivery staff and
 * suppliers, plus a finance summary, each passing its data to the view through ViewBag. Every
 * action first checks that Session["UserName5"] is set and otherwise redirects to the AdminLogin
 * action of Home. Product and promo code lists can be narrowed to a creation year and month, and
 * the product, banner and promo lists are sorted by descending key. All queries go through the db
 * context shared by the partial class.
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
        /// Year and Month act as a pair: both positive filters by CreatedDate, while both zero or
        /// both null shows all active products. Any other mix, such as Year=2 with Month null,
        /// matches no branch and leaves ViewBag.ProductList unset for the view.
        /// </summary>
        public ActionResult ProductList(int? Year, int? Month)
        {
            if (Session["UserName5"] != null)
            {
                if (Year > 0 && Month > 0)
                {
                    // ToList loads the filtered rows before OrderByDescending, so sorting by
                    // ProductPk happens in memory on that result.
                    var ProductList = db.ProductLists.Where(x => x.IsActive == true && x.CreatedDate.Value.Year == Year && x.CreatedDate.Value.Month == Month).ToList().OrderByDescending(x => x.ProductPk);
                    ViewBag.ProductList = ProductList;
                }

                if (Year == 0 && Month == 0)
                {
                    var ProductList = db.ProductLists.Where(x => x.IsActive == true).ToList().OrderByDescending(x => x.ProductPk);
                    ViewBag.ProductList = ProductList;
                }

                if (!Year.HasValue && !Month.HasValue)
                {
                    var ProductList = db.ProductLists.Where(x => x.IsActive == true).ToList().OrderByDescending(x => x.ProductPk);
                    ViewBag.ProductList = ProductList;
                }
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }

        public ActionResult BannerList()
        {
            if (Session["UserName5"] != null)
            {
                var BannerLst = db.Tbl_Banner.Where(x => x.IsActive == true).ToList().OrderByDescending(x => x.BannerPk);
                ViewBag.BannerLst = BannerLst;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }

        /// <summary>
        /// Unlike ProductList, ViewBag.data is set to all active promo codes up front, so a mixed
        /// input such as Month=3 with Year null still shows the full list.
        /// </summary>
        public ActionResult PromoCode(int? Month, int? Year)
        {
            if (Session["UserName5"] != null)
            {
                var data = db.Tbl_PromoCode.Where(x => x.IsActive == true).OrderByDescending(x => x.PromoPk).ToList();
                ViewBag.data = data;

                if (Year > 0 && Month > 0)
                {
                    // Filters the list already loaded above in memory; reading CreatedDate.Value
                    // on a row whose date is null throws.
                    var sop = data.Where(x =>
                    {
                        return x.IsActive == true &&
                        x.CreatedDate.Value.Year == Year &&
                        x.CreatedDate.Value.Month == Month;
                    }).ToList();

                    ViewBag.data = sop;
                }

                if (Year == 0 && Month == 0)
                {
                    var sop = data.Where(x => x.IsActive == true).ToList();
                    ViewBag.data = sop;
                }

                if (!Year.HasValue && !Month.HasValue)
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

        public ActionResult DeliveryManList()
        {
            if (Session["UserName5"] != null)
            {
                var lst = db.Tbl_DeliveryManMaster.Where(x => x.IsActive == true).ToList();

                ViewBag.lst = lst;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }

        public ActionResult SupplierList()
        {
            if (Session["UserName5"] != null)
            {
                var req = db.SupplierMasters.Where(x => x.isactive == true).ToList();

                ViewBag.req = req;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }

        public ActionResult FinanceDashboard()
        {
            if (Session["UserName5"] != null)
            {
                // Purchases total is the sum of Amount over active rows of the order-product view.
                var pur = db.VWOrderProductMasters.Where(x => x.IsActive == true).Sum(x => x.Amount);
                ViewBag.pur = pur;
                // Order sales include every Tbl_Order row with no IsActive filter, while bulk
                // sales count only active invoices with Status "Delivered"; ?? 0 turns a null sum
                // into zero.
                var orderSales = db.Tbl_Order.Sum(x => x.ProductPrice * x.OrderQuantity) ?? 0;
                var bulkSales = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.Status == "Delivered").Sum(x => x.TotalPrice) ?? 0;
                double tax = 0;
                // Adds 18 percent of combined sales as tax, e.g. orderSales 1000 and bulkSales 500
                // give tax 270 and totsales 1770.
                tax = tax + ((orderSales + bulkSales) * 18) / 100;
                ViewBag.totsales = tax + orderSales + bulkSales;

                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }

    }
}
