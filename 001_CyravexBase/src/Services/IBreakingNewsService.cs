/*
 * Supplies breaking news items, gets and sets a boolean hide status, and exposes an event carrying
 * a bool.
 */
using System;
using System.Collections.Generic;
using Cyravex.Base.ValueObjects;

namespace Cyravex.Base.Services
{
    public interface IBreakingNewsService
    {
        IEnumerable<BreakingNews> GetBreakingNews();
        void SetHideStatus(bool status);
        bool GetHideStatus();

        event Action<bool> ShowNewsStatusChanged;
    }
}
