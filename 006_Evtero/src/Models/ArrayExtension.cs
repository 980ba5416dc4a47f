/*
 * Copies src into dest element by element, so dest must be at least as long as src.
 */
namespace Evtero.Models {
  public static class ArrayExtension {
    public static void CopyFrom(this AbstractModel[] dest, AbstractModel[] src) {
      for (var i = 0; src.Length > i; i++) dest[i] = src[i];
    }
  }
}
