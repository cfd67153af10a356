/*
 * Holds no data: ProcessDiff does nothing and bits always returns 0.
 */
using UnityEngine;

public class LSDatabase {
  public LSDatabase() {}

  public void ProcessDiff() {}

  public int bits {
    get { return 0; }
  }
}
