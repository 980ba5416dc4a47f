/*
 * Common base for the models stored in the per-type model arrays that effects read.
 */
namespace Evtero.Models {
  public abstract class AbstractModel {
    protected AbstractModel() {}
  }
}
