using System;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Helper
{
    /// <summary>
    /// Common helper for Siplus management.
    /// </summary>
    public static class SiplusHelper
    {
        #region Methods

        /// <summary>
        /// Determines whether  given article is withitn the Siplus group.
        /// </summary>
        /// <param name="groupService">The group service.</param>
        /// <param name="mlfb">The article MLFB.</param>
        /// <returns>
        ///   <c>true</c> if product with the given MLFB is member of the Siplus article group; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// product service
        /// or
        /// mlfb
        /// </exception>
        public static bool IsSiplus(IGroupService groupService, string mlfb)
        {
            // Unlike the OrderHelper lookups, this method has no default for a missing service or
            // MLFB; both fail with ArgumentNullException.
            if (groupService == null)
            {
                throw new ArgumentNullException("groupService");
            }
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new ArgumentNullException("mlfb");
            }
            // Membership is checked against the "Siplus" group through the group service, not
            // through the product service's article groups.
            return groupService.IsMemberOfGroup(mlfb, "Siplus");
        }

        #endregion
    }
}
