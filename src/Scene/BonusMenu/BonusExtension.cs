namespace Scene.BonusMenu
{
    using UnityEngine;

    public static class BonusExtension
    {
        /// <summary>
        /// Shows or hides the object's renderer (the album's "Check" tick), leaving the object itself active.
        /// </summary>
        public static void SetRenderer(Transform target, bool enabled)
        {
            target.GetComponent<Renderer>().enabled = enabled;
        }
    }
}
