/*
 * Converts response DTOs into model objects and tolerates null nested parts by falling back to
 * zero, empty arrays or default values. ToUser flattens a user DTO together with its friends,
 * likes and permissions envelopes. ToFriend copies the friend's fields and splits the full name
 * when both name parts are missing.
 */
using System;
using System.Linq;
using Facebook.Common.Model;

namespace Facebook.Common.DTO
{
    public static class DataExtensions
    {
        public static FacebookUser ToUser(this UserDto dto)
        {
            if (dto == null) throw new ArgumentNullException("dto");

            var nextCursor = string.Empty;

            // NextUrl is taken from paging.next only when paging also carries a non-blank after
            // cursor; otherwise it stays an empty string, not null.
            if (dto.friends != null &&
                dto.friends.paging != null &&
                dto.friends.paging.cursors != null &&
                !string.IsNullOrWhiteSpace(dto.friends.paging.next) &&
                !string.IsNullOrWhiteSpace(dto.friends.paging.cursors.after))
            {
                nextCursor = dto.friends.paging.next;
            }

            // Gender matches "male" or "female" ignoring case, and null or any other value becomes
            // Other. Permissions keep only entries whose status equals "granted" exactly, so
            // "Granted" is dropped. Missing friends parts give counts of 0.
            var user = new FacebookUser
            {
                Name = dto.name,
                FirstName = dto.first_name,
                LastName = dto.last_name,
                Id = dto.id,
                Email = dto.email,
                Gender = string.Equals(dto.gender, "male", StringComparison.OrdinalIgnoreCase)
                             ? Gender.Male
                             : string.Equals(dto.gender, "female", StringComparison.OrdinalIgnoreCase)
                                   ? Gender.Female
                                   : Gender.Other,
                FriendsCount = dto.friends != null && dto.friends.summary != null ? dto.friends.summary.total_count : 0,
                FriendsInAppCount = dto.friends != null && dto.friends.data != null ? dto.friends.data.Length : 0,
                Permissions = dto.permissions != null && dto.permissions.data != null
                                  ? dto.permissions.data.Where(p => p.status == PermissionDto.Granted).Select(p => p.permission).ToArray()
                                  : new string[0],
                LikedPages = dto.likes != null && dto.likes.data != null
                                 ? dto.likes.data.Select(l => l.id).ToArray()
                                 : new string[0],
                NextUrl = nextCursor
            };
            return user;
        }

        public static FacebookFriend ToFriend(this FriendDto dto)
        {
            if (dto == null) throw new ArgumentNullException("dto");

            var friend = new FacebookFriend
            {
                Id = dto.id,
                FullName = dto.name,
                FirstName = dto.first_name,
                LastName = dto.last_name,
                IsAppUser = dto.installed,
                PictureUrl = dto.picture != null && dto.picture.data != null ? dto.picture.data.url : null
            };

            // The split runs only when both first and last name are null; if either one is
            // present, both are kept as given.
            if (dto.first_name == null && dto.last_name == null)
            {
                // fallback to splitting the name by first " "
                var name = dto.name ?? string.Empty;
                // Splits at the first space, so "ab cd ef" gives FirstName "ab" and LastName "cd
                // ef", and "ab " gives an empty LastName; a null name is treated as empty.
                var indexOf = name.IndexOf(' ');

                if (indexOf != -1)
                {
                    friend.FirstName = name.Substring(0, indexOf);
                    friend.LastName = name.Substring(indexOf + 1);
                }
                else
                {
                    // in this case we don't know whether name is first name or last name
                    // so more likely this is the first name
                    friend.FirstName = name;
                }
            }

            return friend;
        }
    }
}
