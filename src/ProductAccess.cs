using System;

namespace AlnoLor
{
    /// <summary>
    /// Outcomes of the product's access checks
    /// </summary>
    public enum ProductAccess
    {
        SUCESS = 1,
        FAIL = 3,
        AUTH = 4,
        NOACCESS = 4
    }
}
