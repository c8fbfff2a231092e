/*
 * Declares three states: a Missing answer, WouldNotChoose and WouldChoose.
 */
using BRASATEC.Application;

namespace BRASATEC.Data.CBC
{
    public enum DualNoneResponse { Missing, WouldNotChoose, WouldChoose }
}
