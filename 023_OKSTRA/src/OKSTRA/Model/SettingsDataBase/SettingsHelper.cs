namespace OKSTRA.Model.SettingsDataBase
{
    public static class SettingsHelper
    {
        /// <summary>
        /// The settings database in the given folder (the user's OKSTRA folder when empty); a new
        /// database is created and filled from the catalogue files; reset replaces the catalogues.
        /// </summary>
        public static SettingsContext GetDataBase(string? directory, bool reset)
        {
            var path = new DataBasePath(directory);
            bool isNew = !path.IsDBExist;
            var context = new SettingsContext(path.DbPath!);
            context.Database.EnsureCreated();
            if (isNew || reset)
                _ = new DataBaseSeeder(context, isNew ? DBCreatorType.New : DBCreatorType.Reset, null);
            return context;
        }
    }
}
