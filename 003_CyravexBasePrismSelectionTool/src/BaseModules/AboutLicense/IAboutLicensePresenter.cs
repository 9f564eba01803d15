namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense
{
  /// <summary>
  /// Presenter of the about/licence view, as handed out by the <see cref="AboutLicensePresenterFactory"/>.
  /// </summary>
  public interface IAboutLicensePresenter
  {
  }
}
