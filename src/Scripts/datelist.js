// Fills the page's date lists, today chosen. The day list starts with an empty entry, so that a day's
// index is the day itself; the year list starts eight years back, so that this year is at index 8.
function byID(id) {
    return document.getElementById(id);
}

function populatedropdown(dayId, monthId, yearId, lang) {
    var monthNames = lang == '2'
        ? ['มกราคม', 'กุมภาพันธ์', 'มีนาคม', 'เมษายน', 'พฤษภาคม', 'มิถุนายน', 'กรกฎาคม', 'สิงหาคม', 'กันยายน', 'ตุลาคม', 'พฤศจิกายน', 'ธันวาคม']
        : ['January', 'February', 'March', 'April', 'May', 'June', 'July', 'August', 'September', 'October', 'November', 'December'];
    var today = new Date();
    var i;
    if (dayId != '') {
        var day = byID(dayId);
        day.options[0] = new Option('', '0');
        for (i = 1; i <= 31; i++) {
            day.options[i] = new Option(i, i);
        }
        day.selectedIndex = today.getDate();
    }
    var month = byID(monthId);
    for (i = 0; i < 12; i++) {
        month.options[i] = new Option(monthNames[i], i + 1);
    }
    month.selectedIndex = today.getMonth();
    var year = byID(yearId);
    for (i = 0; i <= 8; i++) {
        year.options[i] = new Option(today.getFullYear() - 8 + i, today.getFullYear() - 8 + i);
    }
    year.selectedIndex = 8;
}
