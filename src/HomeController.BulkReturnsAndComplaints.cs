/*
 * Serves the signed-in user's JSON actions for bulk product lines, returns, complaints and bulk
 * order completion, plus three plain view pages. Each JSON action first checks Session["Email"],
 * then reads the user id from Session["UID"] and limits its queries to rows owned by that user.
 * Every action works through the one shared db context field and saves through it. A replacement
 * quantity on a bulk line, or a common complaint on an order, adds a return row and then a pending
 * complaint that carries a numeric OTP. Close_Complain later matches that OTP to close the
 * complaint.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;


namespace CyveDex.Controllers
{
    public partial class HomeController : Controller
    {
        /// <summary>
        /// Passed to every Convert.ToDateTime call that stamps return, complaint, receive and
        /// closing dates with DateTime.Now.
        /// </summary>
        System.Globalization.CultureInfo cult = new System.Globalization.CultureInfo("hi-IN");
        /// <summary>
        /// One context per controller instance; each action's changes are written by its own
        /// SaveChanges calls.
        /// </summary>
        MisaroEntities2 db = new MisaroEntities2();

        /// <summary>
        /// Makes the six-digit code stored on each new complaint and checked again by
        /// Close_Complain.
        /// </summary>
        private static int NewOtp()
        {
            using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                byte[] bytes = new byte[4];
                rng.GetBytes(bytes);
                // The modulo keeps the result in 100000..999998; for example, a random value of
                // 900000 gives 900000 % 899999 = 1, so the code is 100001.
                return 100000 + (int)(BitConverter.ToUInt32(bytes, 0) % 899999);
            }
        }

        /// <summary>
        /// Returns one row for editing. It takes a bulk product view row when OrderNo is null,
        /// otherwise an order list row. The JSON body is null when nothing matches.
        /// </summary>
        public JsonResult EditBulkProduct(int? blkPrd, int? bulkFk, int? userFk, int? OrderNo)
        {
            if (Session["Email"] != null)
            {
                int id = int.Parse(Session["UID"].ToString());
               
                if (OrderNo == null)
                {
                    // Only the first isaCative filter runs in the database. ToList loads every
                    // active row, and the product, bulk and user match is then done in memory.
                    var data = db.VWBulkProdMasters.Where(x => x.isaCative == true).ToList().Where(x => x.isaCative == true && x.prodFk == blkPrd && x.bulkFk == bulkFk && x.userFk == id).FirstOrDefault();
                    return Json(data, JsonRequestBehavior.AllowGet);
                }

                else if (OrderNo != null)
                {
                    var data = db.View_OrderList.Where(x => x.OrderNo == OrderNo && x.ProductFk == blkPrd && x.UserFk == id).FirstOrDefault();
                    return Json(data, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    string msg = "Error !!!";
                    return Json(msg, JsonRequestBehavior.AllowGet);
                }
            }
            else
            {


                string msg = "PLease Login First !!!";
                return Json(msg, JsonRequestBehavior.AllowGet);
            }
        }


        /// <summary>
        /// Saves the three quantities on the user's active bulk line. A nonzero replacement
        /// quantity then also records a return row and a pending complaint against that bulk
        /// order's invoice.
        /// </summary>
        public JsonResult BulkProduct_Update(int? BukProd_Pk, int? remailQntt, int? ReplaceQntt, int? recieveQntt, string[] fault, string desc)
        {
            if (Session["Email"] != null)
            {
                int id = int.Parse(Session["UID"].ToString());
                var data = db.Tbl_BulkProductMaster.Where(x => x.BukProd_Pk == BukProd_Pk && x.isaCative == true && x.userFk == id).FirstOrDefault();
                // The line must be active and belong to the session user; otherwise nothing is
                // changed.
                if (data == null)
                {
                    string error = "Error !!!";
                    return Json(error, JsonRequestBehavior.AllowGet);
                }
                data.remailQntt = remailQntt;
                data.ReplaceQntt = ReplaceQntt;
                data.recieveQntt = recieveQntt;
                // The quantities are saved before any return or complaint is built, so they
                // persist even if a later step throws.
                db.SaveChanges();
                // A null or zero replacement quantity ends the call here with "Record Update" and
                // creates no return or complaint.
                if (data.ReplaceQntt != null && data.ReplaceQntt != 0)
                {

                    int otp = NewOtp();
                    // Convert.ToInt32 turns a null maximum into 0. The next number is max + 1, so
                    // a highest number of 41 gives 42, and 0 starts the numbering at 1.
                    var maxValuesOfComplainNo = Convert.ToInt32(db.Tbl_Register_Complain_Master.Max(x => x.complainNo));
                    // Takes the first active invoice for this user and bulk order; its distributor
                    // decides who handles the return and complaint.
                    var ordr = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.UserPk == data.userFk && x.BulkPk == data.bulkFk).FirstOrDefault();
                    Tbl_ReturnBulkProductQuantity retnData = new Tbl_ReturnBulkProductQuantity();
                    retnData.userfk = data.userFk;
                    // With a distributor on the invoice, the return is tagged "Distributor" and
                    // linked to it; otherwise it is tagged "Admin" with no master link.
                    if (ordr.DistributorFk != null)
                    {
                        retnData.OrderBY = "Distributor";
                        retnData.OrderMasterFk = ordr.DistributorFk;
                    }
                    else
                    {
                        retnData.OrderBY = "Admin";
                    }
                    retnData.retquantities = data.ReplaceQntt;
                    retnData.bulkProdFK = data.BukProd_Pk;
                    retnData.bulkFk = data.bulkFk;
                    retnData.productfk = data.prodFk;

                    retnData.retrunDate = Convert.ToDateTime(DateTime.Now, cult);
                    db.Tbl_ReturnBulkProductQuantity.Add(retnData);

                    // The return row is saved on its own before the complaint is built; the
                    // complaint copies its user and product values.
                    db.SaveChanges();




                    Tbl_Register_Complain_Master compdata = new Tbl_Register_Complain_Master();

                    compdata.userFk = retnData.userfk;
                    compdata.ProOrderNO = ordr.OrderNo;
                    compdata.prodfk = retnData.productfk;
                    compdata.OtpOfOrder = otp.ToString();
                    compdata.damageQntt = ReplaceQntt;
                    if (maxValuesOfComplainNo != 0) { compdata.complainNo = maxValuesOfComplainNo + 1; }
                    else { compdata.complainNo = 1; }
                    string flt = "";
                    // Each fault is prefixed with a space, so ["Crack","Leak"] becomes " Crack
                    // Leak". A null array gives an empty string.
                    foreach (var item in fault ?? new string[0]) { flt = flt + " " + item; }
                    compdata.AllFaults = flt;
                    compdata.Description = desc;
                    // The complaint follows the same routing as the return; the admin case is
                    // fixed to master key 1.
                    if (ordr.DistributorFk != null)
                    {
                        compdata.MasterFk = ordr.DistributorFk;
                        compdata.MasterType = "Distributor";
                    }
                    else
                    {
                        compdata.MasterType = "Admin";
                        compdata.MasterFk = 1;
                    }
                    compdata.Status = "Pending";
                    compdata.ComplainDate = Convert.ToDateTime(DateTime.Now, cult);
                    compdata.IsAsctive = true;

                    db.Tbl_Register_Complain_Master.Add(compdata);
                    db.SaveChanges();
                }
                string msg = "Record Update";
                return Json(msg, JsonRequestBehavior.AllowGet);
            }
            else
            {
                string msg = "PLease Login First !!!";
                return Json(msg, JsonRequestBehavior.AllowGet);
            }
        }




        /// <summary>
        /// Registers a complaint on one ordered product. It writes a return row, then the
        /// complaint, then marks the order itself as pending return.
        /// </summary>
        public JsonResult SaveCommonComplain(string[] fault, string desc, int? orderPk, int? ReplaceQntt, int? orderNo)
        {
            if (Session["Email"] != null)
            {
                // Both the order key and the replacement quantity are required; orderNo is not
                // checked here but must match in the lookup below.
                if (orderPk != null && ReplaceQntt != null)
                {
                    string message = "";
                    int UserId = int.Parse(Session["UID"].ToString());
                    // The order must match order number, order key and session user together.
                    var data = db.Tbl_Order.Where(x => x.OrderNo == orderNo && x.OrderPk == orderPk && x.UserFk == UserId).FirstOrDefault();
                    if (data == null)
                    {
                        message = "Something Error !!!";
                        return Json(message, JsonRequestBehavior.AllowGet);
                    }
                    var maxValuesOfComplainNo = Convert.ToInt32(db.Tbl_Register_Complain_Master.Max(x => x.complainNo));
                    // Only one pending, active complaint is allowed per user, order number and
                    // product; a closed complaint does not block a new one.
                    var forcheck = db.Tbl_Register_Complain_Master.Where(x => x.IsAsctive == true && x.userFk == data.UserFk && x.ProOrderNO == data.OrderNo && x.prodfk == data.ProductFk && x.Status == "Pending").FirstOrDefault();
                    if (forcheck != null)
                    {
                        message = "Complain On this order Already exist  !!!";
                        return Json(message, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {


                        int otp = NewOtp();
                        Tbl_RetunProduct returnData = new Tbl_RetunProduct();
                        returnData.OrderFk = orderPk;
                        returnData.UserFk = data.UserFk;
                        returnData.ProductFk = data.ProductFk;
                        returnData.ReturnDate = Convert.ToDateTime(DateTime.Now, cult);
                        // The return row starts as a "Change" request with IsAvtive false.
                        returnData.ReturnStatus = "Change";
                        returnData.IsAvtive = false;
                        db.Tbl_RetunProduct.Add(returnData);

                        db.SaveChanges();

                        Tbl_Register_Complain_Master compdata = new Tbl_Register_Complain_Master();

                        compdata.userFk = data.UserFk;
                        compdata.ProOrderNO = data.OrderNo;
                        compdata.prodfk = data.ProductFk;
                        compdata.OtpOfOrder = otp.ToString();
                        compdata.damageQntt = ReplaceQntt;
                        // Same numbering as the bulk path: the highest existing number plus one,
                        // or 1 when that maximum comes out as 0.
                        if (maxValuesOfComplainNo != 0) { compdata.complainNo = maxValuesOfComplainNo + 1; }
                        else { compdata.complainNo = 1; }
                        string flt = "";
                        foreach (var item in fault ?? new string[0]) { flt = flt + " " + item; }
                        compdata.AllFaults = flt;
                        compdata.Description = desc;
                        // Common complaints are always routed to admin with master key 1, with no
                        // distributor check.
                        compdata.MasterType = "Admin";
                        compdata.MasterFk = 1;
                        compdata.Status = "Pending";
                        compdata.ComplainDate = Convert.ToDateTime(DateTime.Now, cult);
                        compdata.IsAsctive = true;

                        db.Tbl_Register_Complain_Master.Add(compdata);
                        db.SaveChanges();


                        data.ReturnStatus = "Pending";
                        data.ReturnDate = Convert.ToDateTime(DateTime.Now, cult);
                        // Joins the description and the space-led fault string, so "Broken" with
                        // faults ["Crack"] is stored as "Broken Crack".
                        data.ReturnAndChangeReasion = desc + flt;
                        // This third save updates the order after the return and complaint rows
                        // already exist.
                        db.SaveChanges();

                        message = "Complain Register Success !!!";
                        return Json(message, JsonRequestBehavior.AllowGet);
                    }
                }
                else
                {
                    string msg = "Something Error !!!";
                    return Json(msg, JsonRequestBehavior.AllowGet);
                }
            }
            else
            {


                string msg = "PLease Login First !!!";
                return Json(msg, JsonRequestBehavior.AllowGet);
            }
        }




        /// <summary>
        /// For a signed-in user, replies with a fixed confirmation message; nothing is written to
        /// the database.
        /// </summary>
        public JsonResult ReturnBulkOrder(Tbl_ReturnBulkProductQuantity data)
        {
            if (Session["Email"] != null)
            {
                string msg = "Return Record Added";
                return Json(msg, JsonRequestBehavior.AllowGet);
            }
            else
            {


                string msg = "PLease Login First !!!";
                return Json(msg, JsonRequestBehavior.AllowGet);
            }
        }




        /// <summary>
        /// Marks the user's bulk invoice "Complete" only when every active line of that bulk order
        /// is fully received.
        /// </summary>
        public JsonResult CompleteBulkProduct(int? bulk)
        {
            if (Session["Email"] != null)
            {
                int user = int.Parse(Session["UID"].ToString());
                string msg = "";
                bool fault = false;

                var bulkprd = db.Tbl_BulkProductMaster.Where(x => x.isaCative == true && x.bulkFk == bulk && x.userFk == user).ToList();
                foreach (var item in bulkprd)

                {
                    // A line blocks completion if quantity remains or if ordered and received
                    // differ. Ordered 10 with received 8 blocks it, and a null remaining quantity
                    // does not count as greater than 0.
                    if (item.remailQntt > 0 || item.orderQntt != item.recieveQntt)
                    {
                        fault = true;
                    }

                }
                // With no active lines at all, fault stays false and the check moves on to the
                // invoice.
                if (fault == false)
                {
                    var data = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.BulkPk == bulk && x.UserPk == user).FirstOrDefault();
                    // A missing active invoice gives the same "not completed" message as
                    // unfinished lines.
                    if (data == null)
                    {
                        msg = "This order is not completed yet !!!";
                        return Json(msg, JsonRequestBehavior.AllowGet);
                    }
                    data.Status = "Complete";
                    // The receive date is set together with the status, in the same save.
                    data.recieveDate = Convert.ToDateTime(DateTime.Now, cult);
                    db.SaveChanges();
                    msg = "Order Completed ...";
                    return Json(msg, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    msg = "This order is not completed yet !!!";
                    return Json(msg, JsonRequestBehavior.AllowGet);
                }
            }
            else
            {
                string msg = "Please Login First ...";
                return Json(msg, JsonRequestBehavior.AllowGet);
            }
        }


        public ActionResult Sugar_Free_Extract()
        {
            return View();
        }

        public ActionResult Steviol_Glycosides()
        {
            return View();
        }

        public ActionResult Rebaudioside()
        {
            return View();
        }

        /// <summary>
        /// Closes a complaint only when the caller supplies its key and the OTP text stored when it
        /// was created.
        /// </summary>
        public JsonResult Close_Complain(int? compk, string OTP)
        {
            if (Session["Email"] != null)
            {
                if (compk != null)
                {
                    int user = int.Parse(Session["UID"].ToString());
                    // The OTP is compared as a string against OtpOfOrder, together with the active
                    // flag and the session user. A wrong code and an unknown key return the same
                    // generic message.
                    var data = db.Tbl_Register_Complain_Master.Where(x => x.IsAsctive == true && x.Complain_Pk == compk && x.OtpOfOrder == OTP && x.userFk == user).FirstOrDefault();
                    if (data != null)
                    {
                        // Status moves to "Close" and the closing date is set, so the duplicate
                        // check in SaveCommonComplain no longer counts this complaint as pending.
                        data.Status = "Close";
                        data.ClosingDate = Convert.ToDateTime(DateTime.Now, cult);
                        db.SaveChanges();
                        string msg = "Request Success. Complain has been Closed ....";
                        return Json(msg, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        string msg = "Something Error Please Try Again ....";
                        return Json(msg, JsonRequestBehavior.AllowGet);
                    }
                }
                else
                {
                    string msg = "Something Error Please Try Again ....";
                    return Json(msg, JsonRequestBehavior.AllowGet);
                }
            }
            else
            {


                string msg = "PLease Login First !!!";
                return Json(msg, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
