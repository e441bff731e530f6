/*
 * Runs an admin's complaint desk: page actions load complaint rows and fill ViewBag lists split by
 * status, and JSON endpoints feed a cascading complaint form (user, then order number, then
 * product, then product detail) before SaveComplain stores the complaint. Later steps act on a
 * saved complaint by its key: a delivery man is assigned, the complaint is closed by matching its
 * OTP, soft deleted, or forwarded. Most actions first require a non-null Session["UserName4"] and
 * take the acting admin's id from Session["AdminId"]. Across the lookups, order numbers below 1000
 * are looked up in Tbl_BulkInvoiceMaster and numbers from 1000 up in Tbl_Order or View_OrderList.
 * All actions in one request share the single db context created with the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;
using System.Text;
using System.Dynamic;
using System.Globalization;

namespace CyveDex.Controllers
{
    public class Admin_CRMController : Controller
    {
        /// <summary>
        /// One context per controller instance; each action's queries and SaveChanges calls go
        /// through it.
        /// </summary>
        MisaroEntities2 db = new MisaroEntities2();
        /// <summary>
        /// Passed when stamping creation, complaint, return and closing dates; since the value
        /// converted is already a DateTime, Convert.ToDateTime hands back the same instant.
        /// </summary>
        CultureInfo cult = new CultureInfo("hi-IN");
        // GET: Admin_CRM
        public ActionResult DashBoard()
        {
            // When this key is missing, the page action redirects to the admin login.
            if (Session["UserName4"] != null)
            {
                int adpk = Convert.ToInt32(Session["AdminId"]);
                ViewBag.del = db.Tbl_DeliveryManMaster.Where(x => x.IsActive == true).ToList();
                DateTime date = DateTime.Now;
                // Loaded once into memory and newest first; every count and sub-list below filters
                // this same list, so they all reflect one read.
                var lst =  db.VWProductComplainMasters.Where(x => x.IsAsctive == true).OrderByDescending(x => x.ComplainDate).ToList();
                ViewBag.lst = lst;
                // info counts "Pending", info2 counts "Close", and user2 counts every active
                // complaint.
                int info = lst.Where(x => x.IsAsctive == true && x.Status == "Pending").ToList().Count;
                int info2 = lst.Where(x => x.IsAsctive == true && x.Status == "Close").ToList().Count;
                int user2 = lst.Where(x => x.IsAsctive == true).ToList().Count;
                ViewBag.pt = lst.Where(x => x.IsAsctive == true && x.Status == "Pending").ToList();
                ViewBag.ct = lst.Where(x => x.IsAsctive == true && x.Status == "Close").ToList();
                // Pending complaints filed on any day other than today; this compares calendar
                // dates, so one filed yesterday at 23:59 is already included.
                ViewBag.plt2 = lst.Where(x => x.IsAsctive == true && x.Status == "Pending" && x.ComplainDate.Value.Date != DateTime.Now.Date).ToList();
                // Overdue means more than two days old: a complaint filed Monday 10:00 has
                // AddDays(2) = Wednesday 10:00 and appears here once the clock passes that.
                var overdue = lst.Where(x => x.IsAsctive == true && x.Status == "Pending" && x.ComplainDate.Value.AddDays(2) < DateTime.Now).ToList();
                ViewBag.user3 = overdue;
                var delv = lst.Where(x =>  x.IsAsctive == true && x.Status == "Delivered").ToList();
                ViewBag.info = info;
                ViewBag.info2 = info2;
                ViewBag.user2 = user2;
                ViewBag.delv = delv;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        /// <summary>
        /// Form page for adding fault descriptions; its list shows only faults created by the
        /// logged-in admin.
        /// </summary>
        public ActionResult Add_Fualt()
        {
            if (Session["UserName4"] != null)
            {
                int adpk = Convert.ToInt32(Session["AdminId"]);
                ViewBag.prd = db.Tbl_Product.Where(x => x.IsActive == true).ToList();
                // Convert.ToInt32 of a missing AdminId gives 0, so this filter would then match
                // faults stored with MasterFk 0.
                ViewBag.lst = db.Tbl_Add_Fault.Where(x => x.IsActive == true && x.MasterFk == adpk && x.MasterType == "Admin").OrderByDescending(x => x.cdate).ToList();
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        /// <summary>
        /// Only faultDes is taken from the posted object; owner, type, date and active flag are
        /// always set here, so a client cannot supply them.
        /// </summary>
        public JsonResult SaveFault(Tbl_Add_Fault fl)
        {
            if (Session["UserName4"] == null)
            {
                return Json("Please Login first !!!", JsonRequestBehavior.AllowGet);
            }
            int adpk = Convert.ToInt32(Session["AdminId"]);
            Tbl_Add_Fault fault = new Tbl_Add_Fault();
            fault.faultDes = fl.faultDes;
            fault.MasterFk = adpk;
            fault.MasterType = "Admin";
            fault.cdate = Convert.ToDateTime(DateTime.Now, cult);
            fault.IsActive = true;
            db.Tbl_Add_Fault.Add(fault);
            db.SaveChanges();
            string msg = "Record Added ...";
            return Json(msg, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Complaint entry page; ViewBag.flt holds active faults from all owners, unlike Add_Fualt
        /// which lists only this admin's.
        /// </summary>
        public ActionResult Register_Complain()
        {
            if (Session["UserName4"] != null)
            {
                int adpk = Convert.ToInt32(Session["AdminId"]);
                ViewBag.user = db.Tbl_Registration.Where(x => x.IsActive == true).OrderByDescending(c => c.CreatedDate).ToList();
                ViewBag.flt = db.Tbl_Add_Fault.Where(x => x.IsActive == true).ToList();
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        /// <summary>
        /// Second step of the form: returns the user's bulk invoices or completed regular orders,
        /// depending on the exact text "Bulk Order" or "Non-Bulk Order".
        /// </summary>
        public JsonResult FinDRegisterComplains_OrderNO(int? userfk, string order)
        {
            if (Session["UserName4"] == null)
            {
                return Json("Please Login first !!!", JsonRequestBehavior.AllowGet);
            }
            if (userfk != null && order == "Bulk Order")
            {
                // Invoices with a null DistributorFk are the only ones offered, matching the
                // lookups in the product endpoints below.
                var result = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.UserPk == userfk && x.DistributorFk == null).ToList();
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            else if (userfk != null && order == "Non-Bulk Order")
            {
                var result = db.Tbl_Order.Where(x => x.UserFk == userfk && x.OrderStatus == "Complete").ToList();
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            else
            {
                // Any other order text or a null userfk ends here, so callers must handle a plain
                // string as well as an array.
                string result = "Record Not Found !!!";
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Third step: lists the products of one order, choosing the source by the number's range,
        /// e.g. 512 reads bulk product rows and 1024 reads View_OrderList.
        /// </summary>
        public JsonResult FinDRegisterComplains_Products(int? userfk, string order, int? orderNo)
        {
            if (Session["UserName4"] == null)
            {
                return Json("Please Login first !!!", JsonRequestBehavior.AllowGet);
            }
            if (userfk != null && orderNo != null && orderNo < 1000)
            {
                // The invoice is found first because bulk product rows link to it by BulkPk, not
                // by order number.
                var invoice = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.UserPk == userfk && x.DistributorFk == null && x.OrderNo == orderNo).FirstOrDefault();
                var result = db.VWBulkProdMasters.Where(x => x.isaCative == true && x.userFk == userfk && x.bulkFk == invoice.BulkPk).ToList();
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            else if (userfk != null && orderNo != null && orderNo >= 1000)
            {
                var result = db.View_OrderList.Where(x => x.UserFk == userfk && x.OrderStatus == "Complete" && x.OrderNo == orderNo).ToList();
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            else
            {
                string result = "Record Not Found !!!";
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Fourth step: same range split as the product list, but narrowed to one product; JSON
        /// carries a single row, or null when nothing matches.
        /// </summary>
        public JsonResult FinDRegisterComplains_Product_Detail(int? userfk, string order, int? orderNo, int? prodFk)
        {
            if (Session["UserName4"] == null)
            {
                return Json("Please Login first !!!", JsonRequestBehavior.AllowGet);
            }
            if (userfk != null && orderNo != null && orderNo < 1000)
            {
                var invoice = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.UserPk == userfk && x.DistributorFk == null && x.OrderNo == orderNo).FirstOrDefault();
                var result = db.VWBulkProdMasters.Where(x => x.isaCative == true && x.userFk == userfk && x.bulkFk == invoice.BulkPk && x.prodFk == prodFk).FirstOrDefault();
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            else if (userfk != null && orderNo != null && orderNo >= 1000)
            {
                var result = db.View_OrderList.Where(x => x.UserFk == userfk && x.OrderNo == orderNo && x.ProductFk == prodFk).FirstOrDefault();
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            else
            {
                string result = "Record Not Found !!!";
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Finds the first pending complaint this admin registered for the user and returns its
        /// fault rows, newest first.
        /// </summary>
        public JsonResult Get_Complain_Record(int? prodFk, int? userFk)
        {
            if (prodFk != null)
            {
                int adpk = Convert.ToInt32(Session["AdminId"]);
                var comId = db.Tbl_Register_Complain_Master.Where(x => x.IsAsctive == true && x.MasterFk==adpk && x.MasterType == "Admin" && x.userFk == userFk && x.Status == "Pending").FirstOrDefault();
                // With no pending complaint there is nothing to join the faults to, so the
                // not-found string is returned instead of an empty array.
                if (comId == null)
                {
                    return Json("Record Not Found !!!", JsonRequestBehavior.AllowGet);
                }
                var result = db.VwProductComFaults.Where(x => x.IsActive == true && x.Userfk == userFk && x.ComplainFk == comId.Complain_Pk).OrderByDescending(x => x.cdate).ToList();
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            else
            {
                string result = "Record Not Found !!!";
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Creates a complaint with a random six-digit OTP and the next complaint number, then for
        /// bulk orders also records the returned quantity.
        /// </summary>
        public JsonResult SaveComplain(int? userfk, int? orderNo, int? dQntt, int? prodFk, string[] fault, string desc, string ordertype)
        {
            string msg = "";
            if (Session["UserName4"] != null)
            {
                int OTP;
                // The OTP is stored on the complaint and later must match in Close_Complain; a
                // cryptographic generator is used rather than System.Random.
                using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
                {
                    byte[] bytes = new byte[4];
                    rng.GetBytes(bytes);
                    // The remainder lies in 0..899998, so OTP falls in 100000..999998 and always
                    // has six digits; a remainder of 0 gives 100000.
                    OTP = 100000 + (int)(BitConverter.ToUInt32(bytes, 0) % 899999);
                }
                // All complaints are read, including inactive ones, so numbering continues past
                // soft-deleted complaints.
                List<Tbl_Register_Complain_Master> lst = db.Tbl_Register_Complain_Master.ToList();
                int adfk = Convert.ToInt32(Session["AdminId"]);
                // Convert.ToInt32 turns a null maximum into 0, which the branch below treats as
                // the first complaint.
                var Max = Convert.ToInt32(lst.Max(x => x.complainNo));
                Tbl_Register_Complain_Master comp = new Tbl_Register_Complain_Master();
                comp.userFk = userfk;
                comp.ProOrderNO = orderNo;
                comp.prodfk = prodFk;
                comp.OtpOfOrder = OTP.ToString();
                comp.OrderType = ordertype;
                comp.damageQntt = dQntt;
                // Next number is one past the highest, e.g. max 41 gives 42; a maximum that
                // converts to 0 starts numbering at 1.
                if(Max != 0)
                {
                    comp.complainNo = Max + 1;
                }
                else
                {
                    comp.complainNo = 1;
                }
                string allfault = "";
                // Each selected fault is appended after a space, so ["Crack","Leak"] becomes "
                // Crack Leak"; a null array leaves an empty string.
                foreach (var flt in fault ?? new string[0])
                {
                    allfault += " " + flt;
                }
                comp.AllFaults = allfault;
                comp.Description = desc;
                comp.MasterFk = adfk;
                comp.MasterType = "Admin";
                comp.Status = "Pending";
                comp.ComplainDate = Convert.ToDateTime(DateTime.Now, cult);
                comp.IsAsctive = true;
                db.Tbl_Register_Complain_Master.Add(comp);
                // The complaint is saved before the return row is built, so a failure in the bulk
                // branch leaves the complaint already stored.
                db.SaveChanges();

                // Regular orders (1000 and up) get no return row; a null orderNo compares false
                // here and also skips it.
                if(orderNo < 1000)
                {
                    // This invoice lookup matches on order number only, without the user or
                    // distributor filters used by the form's endpoints.
                    var invoice = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.OrderNo == orderNo).FirstOrDefault();
                    var bulkProduct = db.Tbl_BulkProductMaster.Where(x => x.isaCative == true && x.userFk == userfk && x.prodFk == prodFk && x.bulkFk == invoice.BulkPk).FirstOrDefault();
                    Tbl_ReturnBulkProductQuantity rt = new Tbl_ReturnBulkProductQuantity();
                    rt.userfk = comp.userFk;
                    rt.OrderBY = "Admin";
                    rt.OrderMasterFk = adfk;
                    // The damaged quantity entered on the complaint becomes the returned quantity
                    // for the bulk product.
                    rt.retquantities = comp.damageQntt;
                    rt.bulkProdFK = comp.prodfk;
                    rt.bulkFk = bulkProduct.bulkFk;
                    rt.productfk = bulkProduct.prodFk;
                    rt.retrunDate = Convert.ToDateTime(DateTime.Now, cult);
                    db.Tbl_ReturnBulkProductQuantity.Add(rt);
                    db.SaveChanges();
                }

                msg = "Record Added ...";
                return Json(msg, JsonRequestBehavior.AllowGet);
            }
            else
            {
                msg = "Please Login first !!!";
                return Json(msg, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Either searches users by text or fetches one by UID; supplying both or neither returns
        /// "Error".
        /// </summary>
        public JsonResult SearchUser(string search, int? pk)
        {
            // Loaded before the login check and already limited to active registrations, so every
            // match below is an active user.
            var lst = db.Tbl_Registration.Where(x => x.IsActive == true).ToList();
            if (Session["UserName4"] != null)
            {
                if (search != null && pk == null)
                {
                    // Name and uniqId match case-insensitively, Email matches case-sensitively,
                    // and a null PhoneNo is skipped through the null-conditional comparison.
                    var result = lst.Where(x => x.IsActive == true && x.Name.ToUpper().Contains(search.ToUpper()) || x.uniqId.ToUpper().Contains(search.ToUpper()) || x.PhoneNo?.Contains(search) == true || x.Email.Contains(search)).ToList();
                    return Json(result, JsonRequestBehavior.AllowGet);
                }
                else if(search == null && pk != null)
                {
                    // UID lookup returns one object, or null serialized as JSON when no active
                    // user has that key.
                    var result = lst.Where(x => x.IsActive == true && x.UID == pk).FirstOrDefault();
                    return Json(result, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    string error = "Error";
                    return Json(error, JsonRequestBehavior.AllowGet);
                }
            }
            else
            {
                string res = "Login First ...";
                return Json(res, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Builds one list of order numbers for a user from both regular orders and bulk invoices,
        /// leaving out those still "Pending".
        /// </summary>
        public JsonResult FindOrderNoAccordingUser(int? pk)
        {
            if (Session["UserName4"] == null)
            {
                return Json("Please Login first !!!", JsonRequestBehavior.AllowGet);
            }
            List<FindOrderNo> databind = new List<FindOrderNo>();
            // With a null pk this compares UserFk to null, so it only returns rows whose UserFk is
            // also null.
            var orders = db.Tbl_Order.Where(x => x.UserFk == pk && x.OrderStatus != "Pending").ToList();
            if(orders.Count != 0)
            {
                foreach(var i in orders)
                {
                    // One entry is added per row with no de-duplication, so an order number held
                    // by several rows appears several times.
                    databind.Add(new FindOrderNo { OrderNo = Convert.ToInt32(i.OrderNo) });
                }
            }
            // Bulk invoices need both an active flag and no distributor, the same conditions the
            // product lookups use.
            var bulkInvoices = db.Tbl_BulkInvoiceMaster.Where(x => x.DistributorFk == null && x.IsActive == true && x.UserPk == pk && x.Status != "Pending").ToList();
            if (bulkInvoices.Count != 0)
            {
                foreach (var i in bulkInvoices)
                {
                    databind.Add(new FindOrderNo { OrderNo = Convert.ToInt32(i.OrderNo) });
                }
            }
            return Json(databind, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Shows every active complaint regardless of status, newest first.
        /// </summary>
        public ActionResult All_Complain_List()
        {
            if (Session["UserName4"] != null)
            {
                int adpk = Convert.ToInt32(Session["AdminId"]);
                DateTime date = DateTime.Now;
                ViewBag.lst = db.VWProductComplainMasters.Where(x => x.IsAsctive == true).OrderByDescending(x => x.ComplainDate).ToList();
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        /// <summary>
        /// Pending complaints plus the active delivery men, so the view can offer assignment from
        /// this list.
        /// </summary>
        public ActionResult PendinComplaim_List()
        {
            if (Session["UserName4"] != null)
            {
                int adpk = Convert.ToInt32(Session["AdminId"]);
                DateTime date = DateTime.Now;
                ViewBag.del = db.Tbl_DeliveryManMaster.Where(x => x.IsActive == true).ToList();
                var lst = db.VWProductComplainMasters.Where(x => x.IsAsctive == true).OrderByDescending(x => x.ComplainDate).ToList();
                ViewBag.lst = lst;
                var info = lst.Where(x => x.IsAsctive == true && x.Status == "Pending").ToList();
                ViewBag.info = info;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        /// <summary>
        /// Same more-than-two-days rule as the dashboard's overdue list, e.g. filed Monday 10:00
        /// appears after Wednesday 10:00.
        /// </summary>
        public ActionResult Pendingmore48Hour()
        {
            if (Session["UserName4"] != null)
            {
                int adpk = Convert.ToInt32(Session["AdminId"]);
                DateTime date = DateTime.Now;
                var lst = db.VWProductComplainMasters.Where(x => x.IsAsctive == true).OrderByDescending(x => x.ComplainDate).ToList();
                ViewBag.lst = lst;
                var info = lst.Where(x => x.IsAsctive == true && x.Status == "Pending" && x.ComplainDate.Value.AddDays(2) < DateTime.Now).ToList();
                ViewBag.data = info;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        /// <summary>
        /// Complaints in "Delivered" status, with delivery men loaded for the view.
        /// </summary>
        public ActionResult DeliverComplaim_List()
        {
            if (Session["UserName4"] != null)
            {
                int adpk = Convert.ToInt32(Session["AdminId"]);
                DateTime date = DateTime.Now;
                ViewBag.del = db.Tbl_DeliveryManMaster.Where(x => x.IsActive == true).ToList();
                var lst = db.VWProductComplainMasters.Where(x => x.IsAsctive == true).OrderByDescending(x => x.ComplainDate).ToList();
                ViewBag.lst = lst;
                var info = lst.Where(x => x.IsAsctive == true && x.Status == "Delivered").ToList();
                ViewBag.info = info;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        /// <summary>
        /// Closed complaints only; status "Close" is what Close_Complain writes.
        /// </summary>
        public ActionResult ClosedComplainList()
        {
            if (Session["UserName4"] != null)
            {
                int adpk = Convert.ToInt32(Session["AdminId"]);
                DateTime date = DateTime.Now;
                var lst = db.VWProductComplainMasters.Where(x => x.IsAsctive == true).OrderByDescending(x => x.ComplainDate).ToList();
                ViewBag.lst = lst;
                ViewBag.info2 = lst.Where(x => x.IsAsctive == true && x.Status == "Close").ToList();
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        public JsonResult AddDeliveryMan(int? comPk, int? delPk, string delDate, int? Order)
        {
            // The admin's order lists assign delivery men here too.
            if (Session["UserName4"] == null && Session["UserName"] == null)
            {
                return Json("Please Login first !!!", JsonRequestBehavior.AllowGet);
            }
            // A complaint key with no order number assigns the delivery man to that complaint.
            if (delPk != null && comPk != null && Order == null)
            {
                var complaint =  db.Tbl_Register_Complain_Master.Where(x => x.IsAsctive == true && x.Complain_Pk == comPk).FirstOrDefault();
                complaint.DeliverUserFk = delPk;
                // delDate is parsed with the server's current culture, not cult, so its expected
                // format follows the thread's settings.
                complaint.DeliverDate = Convert.ToDateTime(delDate);
                db.SaveChanges();
                string msg = "Delivery Man Assigned Success ....";
                return Json(msg, JsonRequestBehavior.AllowGet);
            }
            else if (delPk != null && comPk == null && Order != null)
            {
                // Same range rule as the complaint form: 1000 and up addresses Tbl_Order rows,
                // below 1000 a bulk invoice.
                if(Order >= 1000)
                {
                    // Every Tbl_Order row carrying this order number gets the same delivery man
                    // and date.
                    var lst = db.Tbl_Order.Where(x => x.OrderNo == Order).ToList();
                    foreach(var i in lst)
                    {
                        i.DeliveryFk = delPk;
                        i.DeliveryDate = Convert.ToDateTime(delDate);
                        db.SaveChanges();
                    }
                    string msg = "Delivery Man Assigned Success ....";
                    return Json(msg, JsonRequestBehavior.AllowGet);
                }
                else if (Order < 1000)
                {
                    // For bulk orders only the first active invoice with the number is updated.
                    var invoice = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.OrderNo == Order).FirstOrDefault();
                    invoice.DeliverDate = Convert.ToDateTime(delDate);
                    invoice.DeliveryFk = delPk;
                    db.SaveChanges();
                    string msg = "Delivery Man Assigned Success ....";
                    return Json(msg, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    string res = "Something Error Please Try Again ....";
                    return Json(res, JsonRequestBehavior.AllowGet);
                }
            }
            else
            {
                // Supplying both keys or neither, or no delivery man, lands here.
                string err = "Something Error Please Try Again ....";
                return Json(err, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Closes a complaint only when both its key and the stored OTP match; a wrong OTP gets the
        /// same generic error as an unknown key.
        /// </summary>
        public JsonResult Close_Complain(int? compk,string OTP)
        {
            if (compk != null)
            {
                var complaint = db.Tbl_Register_Complain_Master.Where(x => x.IsAsctive == true && x.Complain_Pk == compk && x.OtpOfOrder == OTP).FirstOrDefault();
                if(complaint != null)
                {
                    // Setting "Close" moves the complaint out of the pending lists and into
                    // ClosedComplainList and the dashboard's closed count.
                    complaint.Status = "Close";
                    complaint.ClosingDate = Convert.ToDateTime(DateTime.Now, cult);
                    db.SaveChanges();
                    string res = "Request Success. Complain has been Closed ....";
                    return Json(res, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    string err = "Something Error Please Try Again ....";
                    return Json(err, JsonRequestBehavior.AllowGet);
                }
            }
            else
            {
                string err = "Something Error Please Try Again ....";
                return Json(err, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Soft delete: clearing IsAsctive hides the complaint from every list here, since they all
        /// filter on IsAsctive == true.
        /// </summary>
        public ActionResult DeleteComplain(int? pk)
        {
            if (Session["UserName4"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            if (pk != null)
            {
                var complaint = db.Tbl_Register_Complain_Master.Where(x => x.IsAsctive == true && x.Complain_Pk == pk).FirstOrDefault();
                complaint.IsAsctive = false;
                db.SaveChanges();
                // A script response shows an alert and sends the browser back to the pending list
                // instead of a normal redirect.
                return Content("<script>alert('Complain Deleted!');window.location.href='/Admin_CRM/PendinComplaim_List'</script>");
            }
            else
            {
                return Content("<script>alert('Something Error !!!');window.location.href='/Admin_CRM/PendinComplaim_List'</script>");
            }
        }

        /// <summary>
        /// Marks the complaint as forwarded without changing its status, so it stays in the pending
        /// lists.
        /// </summary>
        public ActionResult ForwardDistributor(int? pk)
        {
            if (Session["UserName4"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            if (pk != null)
            {
                var complaint = db.Tbl_Register_Complain_Master.Where(x => x.IsAsctive == true && x.Complain_Pk == pk).FirstOrDefault();
                complaint.IsForward = true;
                db.SaveChanges();
                return Content("<script>alert('Complain Forwarded ...');window.location.href='/Admin_CRM/PendinComplaim_List'</script>");
            }
            else
            {
                return Content("<script>alert('Something Error !!!');window.location.href='/Admin_CRM/PendinComplaim_List'</script>");
            }
        }

        /// <summary>
        /// Abandoning the session drops every session key, so afterwards the login checks redirect
        /// or refuse.
        /// </summary>
        public ActionResult Logout()
        {
            Session.Abandon();
            return Content("<script>alert('Logout Successfully!');window.location.href='/Home/AdminLogin'</script>");
        }
    }
}
