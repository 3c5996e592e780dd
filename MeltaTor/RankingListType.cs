namespace MeltaTor
{
    /// <summary>
    /// Ranking list types.
    /// </summary>
    public enum RankingListType
    {
        /// <summary>
        /// Global ranking list type.
        /// </summary>
        global = 1,
        /// <summary>
        /// Local ranking list type.
        /// </summary>
        local = 2,
        me = global,
        garrison = local,
    }
}
