var IxtaLio = window.IxtaLio || {};
IxtaLio.Net = IxtaLio.Net || {};
IxtaLio.Net.Examples = IxtaLio.Net.Examples || {};

// Makes element act as its own form for the jQuery Validation Plugin: a click on the button
// whose client id is submitButtonId validates the fields inside element only, and is cancelled
// while any of them is invalid.
IxtaLio.Net.Examples.VirtualForm = function (element, submitButtonId) {
    // The plugin keeps one validator per form; onsubmit false leaves other submits unchecked.
    var validator = $(element).closest('form').validate({ onsubmit: false });
    // Created again after each async postback, so an earlier handler is taken off first.
    $('#' + submitButtonId).off('click.VirtualForm').on('click.VirtualForm', function (e) {
        var valid = true;
        $(element).find(':input').each(function () {
            valid = validator.element(this) && valid;
        });
        if (!valid) {
            e.preventDefault();
        }
    });
};
