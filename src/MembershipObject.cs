using System;
// 匯入名稱空間
using System.Web.Security;

namespace MembershipAccess
{
    /// <summary>
    /// MembershipObject 的摘要描述
    /// </summary>
    public class MembershipObject
    {
        /// <summary>
        /// 取得所有會員資料
        /// </summary>
        public MembershipUserCollection GetAllUsers()
        {
            return Membership.GetAllUsers(); // 取得所有會員資料
        }

        /// <summary>
        /// 修改會員基本資料（但不包括其屬性）
        /// </summary>
        /// <param name="providerUserKey">
        /// 會員代號
        /// </param>
        public void UpdateUser(Object providerUserKey)
        {
            MembershipUser user;

            user = Membership.GetUser(providerUserKey);
            // Saves the record back exactly as it was just read, with no fields changed in
            // between.
            Membership.UpdateUser(user);            
        }

        /// <summary>
        /// 刪除會員
        /// </summary>
        /// <param name="providerUserKey">
        /// 會員代號
        /// </param>
        public void DeleteUser(Object providerUserKey)
        {
            MembershipUser user;

            user = Membership.GetUser(providerUserKey);
            // Passing true also removes the member's related data along with the account. If no
            // member has this key, GetUser returns null and there is nothing to delete.
            if (user != null)
                Membership.DeleteUser(user.UserName, true);          // 刪除會員並刪除相關資料
        }

        /// <summary>
        /// 依據會員代號取得會員
        /// </summary>
        /// <param name="providerUserKey">
        /// 會員代號
        /// </param>
        /// <returns>
        /// 成功傳回會員物件，若失敗則傳回 Nothing
        /// </returns>
        public MembershipUser GetUser(Object providerUserKey)
        {
            // A null key returns null without querying the membership provider.
            if (providerUserKey != null)            //假如不是空的話
                return Membership.GetUser(providerUserKey);     //依據會員代號取得會員
            else
                return null;                                    //傳回空值
        }

        /// <summary>
        /// 取得線上會員
        /// </summary>
        /// <returns>
        /// 成功傳回會員物件陣列，若失敗則傳回 Nothing
        /// </returns>
        public MembershipUserCollection GetUsersOnLine()
        {
            // Loads every registered member and filters in memory, so the cost grows with the
            // total member count rather than with how many are online.
            MembershipUserCollection users = Membership.GetAllUsers();//建立要傳回的會員物件
            MembershipUserCollection onlineUsers  = new MembershipUserCollection();
            foreach (MembershipUser user in users)//取得所有會員
                if (user.IsOnline)//檢查會員是否在線上
                    onlineUsers.Add(user);//加入在線上的會員陣列
            return onlineUsers;//傳回在線上會員物件陣列
        }

    }
}
