/*
 * Three admin actions read order or bulk-invoice rows from database views and hand them to their
 * views through ViewBag. Each action checks Session["UserName"] and redirects to the admin login
 * when it is absent, though the first two run their query before that check. The two return
 * actions filter View_OrderList on an OrderPk and OrderNo pair, while BulkOrder_Detail narrows one
 * bulk id by either user or distributor.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;
using System.Data.Entity;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using Spire.Xls;
using ZXing;
using System.Drawing.Imaging;
namespace CyveDex.Controllers
{
    public partial class AdminController : Controller
    {
        public ActionResult ViewReturnAndChangeProduct(int? OrderPk, int? OrderNo)
        {
            // Sorting descending on the boolean comparison puts rows whose OrderPk matches first,
            // since true orders after false, but every row of the view is still loaded and
            // filtered in memory below.
            var list = db.View_OrderList.OrderByDescending(x => x.OrderPk == OrderPk).ToList();

            if (Session["UserName"] != null)
            {

                var OrderList = list.Where(x => x.OrderPk == OrderPk && x.OrderNo == OrderNo).ToList();
                ViewBag.OrderList = OrderList;

                double TotalAmount = 0;
                // An empty order leaves the total at 0. For example, 2 at 2.50 and 1 at 4.00 give
                // 9.
                foreach (var item in OrderList)
                {
                    TotalAmount = Convert.ToDouble(TotalAmount + item.ProductPrice * item.OrderQuantity);
                }

                ViewBag.TotalAmount = TotalAmount;


                // Header details come from the first matching row while the view lists every
                // matching line; with no match Details is null.
                var Details = list.Where(x => x.OrderPk == OrderPk && x.OrderNo == OrderNo).FirstOrDefault();
                ViewBag.Details = Details;

                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }




        }

        public ActionResult ReturntAndChangeBill(int? OrderNo, int? OrderPk)
        {
            var BillData = db.View_OrderList.Where(x => x.OrderNo == OrderNo && x.OrderPk == OrderPk).ToList();

            if (Session["UserName"] != null)
            {
                // SingleOrDefault allows at most one row for the pair; more than one matching row
                // throws.
                var data = BillData.Where(x => x.OrderNo == OrderNo && x.OrderPk == OrderPk).SingleOrDefault();

                int UserId = int.Parse(data.UserFk.ToString());
                ViewBag.OrderDate = data.ReturnDate;
                ViewBag.OrderNo = data.OrderNo;
                ViewBag.OrderStatus = data.OrderStatus;
                var OrderListByOrderNo = BillData.Where(x => x.OrderNo == OrderNo && x.OrderPk == OrderPk).ToList();
                ViewBag.OrderListByOrderNo = OrderListByOrderNo;

                // Takes the user's active default address; null when none exists, and an exception
                // when several are marked default and active.
                var DeliveryAddress = db.Tbl_Address.Where(x => x.IsDefault == true && x.IsActive == true && x.UserFk == UserId).SingleOrDefault();
                ViewBag.DeliveryAddress = DeliveryAddress;

                var UserDetial = db.Tbl_Registration.Where(x => x.UID == UserId && x.IsActive == true).SingleOrDefault();
                ViewBag.UserDetial = UserDetial;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }

        /// <summary>
        /// When both user and DistFk are given, only the user filter applies; with neither, the
        /// view gets no prod or data entries.
        /// </summary>
        public ActionResult BulkOrder_Detail(int? bulk, int? user, int? DistFk)
        {
            if (Session["UserName"] != null)
            {

                // Both active lists are loaded in full and then narrowed in memory inside the
                // branches.
                var prod1 = db.VWBulkProdMasters.Where(x => x.isaCative == true).ToList();

                var data = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true).ToList();
                if (user != null)
                {


                    var prod = prod1.Where(x => x.isaCative == true && x.bulkFk == bulk && x.userFk == user).ToList();
                    ViewBag.prod = prod;
                    var data1 = data.Where(x => x.IsActive == true && x.BulkPk == bulk && x.UserPk == user).FirstOrDefault();
                    ViewBag.data = data1;

                    return View();
                }

                else if (DistFk != null)
                {

                    var prod = prod1.Where(x => x.isaCative == true && x.bulkFk == bulk && x.distFk == DistFk).ToList();
                    ViewBag.prod = prod;
                    var data1 = data.Where(x => x.IsActive == true && x.BulkPk == bulk && x.DistFk == DistFk).FirstOrDefault();
                    ViewBag.data = data1;

                    return View();
                }

                else
                {
                    return View();
                }

            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }





        }

    }
}
