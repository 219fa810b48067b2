/*
 * One reward-points history entry with display-ready fields: the points with their text and
 * background color, the balance, a message, dates, and flags for expiry and date visibility.
 */
using System;
using Xamarin.Forms;

namespace DalvoZo.Core.Models.Customers;

public sealed class RewardPointsHistoryModel : BaseModelWithId
{
    public int Points { get; set; }
    public string PointsText { get; set; }
    public Color PointsBackgroundColor { get; set; }
    public string PointsBalance { get; set; }
    public string Message { get; set; }
    public DateTime CreatedOn { get; set; }
    /// <summary>
    /// A nullable end date. NoEndDate and EndDateText are separate fields, and nothing here derives
    /// them from it.
    /// </summary>
    public DateTime? EndDate { get; set; }
    public string EndDateText { get; set; }
    public bool ExpiresSoon { get; set; }
    public bool IsVisibleDate { get; set; }
    public bool NoEndDate { get; set; }
}
