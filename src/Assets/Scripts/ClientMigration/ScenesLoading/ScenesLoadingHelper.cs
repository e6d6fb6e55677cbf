/*
 * Provides a static scene-loading helper with one parameterless check method.
 */
namespace Assets.Scripts.ClientMigration.ScenesLoading
{
    public static class ScenesLoadingHelper
    {
        public static void CheckIfPlayerDisconnected()
        {
        }
    }
}
