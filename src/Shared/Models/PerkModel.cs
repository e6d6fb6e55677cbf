/*
 * Pairs a perk name with its expiration time. An unset date is the default DateTime, which is
 * DateTime.MinValue.
 */
using System;

namespace Shared.Models
{
    public struct PerkModel
    {
        public string Name;
        public DateTime expirationDate;
    }
}
