/*
 * Acts as a product startup info that never rejects a start. It implements both same-named
 * interfaces explicitly, and each one reports CanStart true and an empty rejection reason.
 */
using torneTec.SessionManager.Interfaces;


namespace torneTec.SessionManager
{
  class DummyProductStartupInfo : IProductStartupInfo, torneTec.SessionManagerInterfaces.IProductStartupInfo
  {
    bool IProductStartupInfo.CanStart
    {
      get { return true; }
    }

    string IProductStartupInfo.StartupRejectionReason
    {
      get { return string.Empty; }
    }

    bool torneTec.SessionManagerInterfaces.IProductStartupInfo.CanStart => true;

    string torneTec.SessionManagerInterfaces.IProductStartupInfo.StartupRejectionReason => string.Empty;
  }
}
