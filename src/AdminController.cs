/*
 * Serves the admin back-office pages, and each action first checks Session["UserName"], sending a
 * visitor with no user name to AdminLogin on Home. Once that check passes, an action reads counts
 * or lists through the shared entity context, puts them in ViewBag and returns its view. DashBoard
 * adds unseen order numbers to unseen active bulk invoices and lists products running short.
 * OrderManagment loads every order row once and counts distinct order numbers per status in
 * memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class AdminController : Controller
    {
        /// <summary>
        /// A single context is created with each controller instance, and every query in this
        /// controller runs through it.
        /// </summary>
        MisaroEntities2 db = new MisaroEntities2();
        System.Globalization.CultureInfo cult = new System.Globalization.CultureInfo("hi-IN");
        public ActionResult DashBoard()
        {
            if (Session["UserName"] != null)
            {
                int adminId = Convert.ToInt32(Session["AdminId"]);

                // The unseen rows are grouped by OrderNo, so the Count is the number of unseen
                // orders, each counted once whatever its number of lines.
                var Pendingorder = db.Tbl_Order
                                    .Where(x => x.IsSeen == false)
                                    .GroupBy(x => x.OrderNo)
                                    .Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault())
                                    .Count();

                // Bulk invoices are counted one per row and not grouped, unlike orders.
                var PendingBulkInvoice = db.Tbl_BulkInvoiceMaster.Where(x => x.isSeen == false && x.IsActive == true).Count();

                // For example, 3 unseen order numbers and 2 unseen active bulk invoices give
                // NewOrder 5.
                ViewBag.NewOrder = PendingBulkInvoice + Pendingorder;

                // The test is strict, so a product with availQntt 5 and minQntt 5 is not listed.
                // Only products with orderBy "Admin" are listed.
                var reqproduct = db.VWAvialProducts.Where(x => x.IsActive == true && x.availQntt < x.minQntt && x.orderBy == "Admin").ToList();
                ViewBag.req = reqproduct;

              
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }



        public ActionResult OrderManagment()
        {
            if (Session["UserName"] != null)
            {
                if (Session["UserName"] != null)
                {
                    // ToList brings every row of the view into memory, so the status counts below
                    // run as LINQ-to-Objects on this list rather than as database queries.
                    List<View_OrderList> orderList = db.View_OrderList.OrderByDescending(x => x.OrderPk).ToList();
                    List<VWBulkInvoiceMaster> bulkinvmastersList = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true).ToList();

                    // The status is filtered before grouping by OrderNo, so the Count is the
                    // number of distinct order numbers that have a "Pending" row. An order with
                    // three pending rows counts once, and an order whose rows carry different
                    // statuses can count in more than one of these totals.
                    List<View_OrderList> PendingOrderListCheck = orderList.Where(x => x.OrderStatus == "Pending").GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.PendingOrderList = PendingOrderListCheck.Count();
                    
                    List<View_OrderList> deliverOrderCheck = orderList.Where(x => x.OrderStatus == "Delivered").GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.deliver = deliverOrderCheck.Count();

                    List<View_OrderList> CompleteOrderCheck = orderList.Where(x => x.OrderStatus == "Complete").GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.CompleteOrderList = CompleteOrderCheck.Count();

                    List<View_OrderList> CancelOrderCheck = orderList.Where(x => x.OrderStatus == "Cancel").GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.CancelOrderList = CancelOrderCheck.Count();

                    // Only open returns count: IsAvtive false, with ReturnStatus "Change" or "Return".
                    var returnProductMaster = db.Tbl_RetunProduct.Where(x => x.IsAvtive == false && (x.ReturnStatus == "Change" || x.ReturnStatus == "Return")).ToList().OrderByDescending(x => x.ReturnOrderPk);
                    ViewBag.ReturnProductList = returnProductMaster.Count();

                    // Bulk invoice masters are counted per row by their own Status, apart from the
                    // order counts, and reach the view as pb and pbdel.
                    int pendingBulk = bulkinvmastersList.Where(x => x.IsActive == true && x.Status == "Pending").Count();
                    int deliveredBulk = bulkinvmastersList.Where(x => x.IsActive == true && x.Status == "Delivered").Count();

                    ViewBag.pbdel = deliveredBulk;
                    ViewBag.pb = pendingBulk;

                    return View();
                }
                else
                {
                    return RedirectToAction("AdminLogin", "Home");
                }
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }


        public ActionResult Website()
        {
            if (Session["UserName"] != null)
            {

                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }


        public ActionResult Product_Manage()
        {
            if (Session["UserName"] != null)
            {
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        public ActionResult Offer_Manage()
        {
            if (Session["UserName"] != null)
            {
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        public ActionResult Banner_Manage()
        {
            if (Session["UserName"] != null)
            {
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }


        public ActionResult RegisterUserList()
        {
            if (Session["UserName"] != null)
            {
                // Only registrations with IsActive true reach the view, as ViewBag.data.
                var data = db.Tbl_Registration.Where(x => x.IsActive == true).ToList();
                ViewBag.data = data;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

    }
}
